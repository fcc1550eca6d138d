using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class simpleAI : MonoBehaviour {
	public Transform target;	//what the bot goes for
	public float speed = 4.0f;
	List<GameObject> route;	//nodes still to walk; null: route again

	void Update () {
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
	}

	//forget the route, so the next frame routes again
	public void reset_mind(){
		route = null;
	}
}
