using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class simpleAI : MonoBehaviour {
	public Transform target;	//what the bot goes for
	public float speed = 4.0f;
	List<GameObject> route;	//nodes still to walk; null: route again
	private float sendTimer;

	void Update () {
		GameObject net = GameObject.FindGameObjectWithTag("netManage");
		if (target == null){
			choose_target(net.GetComponent<Map_Control>());
		}
		if (target == null){return;}
		if (route == null){
			route = GetComponent<AI_functions>().get_shortest_path(target.position);
		}

		//walk the route node by node, then on to the target itself
		Vector3 next = route.Count > 0 ? route[0].transform.position : target.position;
		float dist = Vector3.Distance(transform.position, next);
		float step = speed * Time.deltaTime;
		if (dist <= step){
			transform.position = next;
			if (route.Count > 0){route.RemoveAt(0);}
		}else{
			transform.position += (next - transform.position) * (step / dist);
		}

		//the others see where the bot is ten times a second (33)
		sendTimer += Time.deltaTime;
		if (sendTimer >= 0.1f){
			sendTimer = 0;
			int ai = System.Array.IndexOf(net.GetComponent<Map_Control>().AI_player_objects, gameObject);
			if (ai < 0){return;} //died this frame: its slot is empty already
			net.GetComponent<GameplayGod>().net_toAll(33, false, net.GetComponent<Map_Control>().SerializeTransform(ai, gameObject));
		}
	}

	//the nearest live player, and a new route to it
	void choose_target(Map_Control map){
		float nearest = float.MaxValue;
		foreach (GameObject guy in map.playerObjects){
			if (guy != null && Vector3.Distance(guy.transform.position, transform.position) < nearest){
				nearest = Vector3.Distance(guy.transform.position, transform.position);
				target = guy.transform;
			}
		}
		route = null;
	}

	//forget the target and the route, so the next frame chooses again
	public void reset_mind(){
		target = null;
		route = null;
	}
}
