using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class shared_functions : MonoBehaviour {
	public GameObject mycreature;
	public bool localPlayer;
	public bool REAL_PLAYER;
	public GameObject AI_controller;
	public int HEALTH_ = 100;
	public bool isZombie;
	public bool shrinkEnabled;
	public bool polarizerEnabled;
	public int polarizerKiller;
	public bool canJump;

	//on the ground when a short ray down from the middle meets something just below the feet
	void Update () {
		canJump = Physics.Raycast(transform.position, Vector3.down, GetComponent<Collider>().bounds.extents.y + 0.1f);
	}

	//the local player touching a pickup claims it from the host: [0 perk or 1 weapon, player, spawn]
	void OnTriggerEnter(Collider c){
		int kind = c.gameObject.tag == "perk" ? 0 : (c.gameObject.tag == "weapon" ? 1 : -1);
		if (kind == -1 || !localPlayer){return;}
		GameObject net = GameObject.FindGameObjectWithTag("netManage");
		int spawn = System.Array.IndexOf(GameObject.FindGameObjectWithTag("perklister").GetComponent<perkLister>().lying, c.gameObject);
		net.GetComponent<GameplayGod>().net_toHost(6, new byte[]{(byte)kind, (byte)net.GetComponent<Map_Control>().localPlayerNumber, (byte)spawn}, true);
	}

	//back alive: full health, no effects, normal size
	public void on_all_respawn(int polarizer_killer){
		HEALTH_ = 100;
		isZombie = false;
		shrinkEnabled = false;
		polarizerEnabled = false;
		polarizerKiller = polarizer_killer;
		mycreature.transform.localScale = Vector3.one;
	}

	//the camera back behind this player (SmoothFollow on the main camera), sized to the creature;
	//view moves it further back, instant puts it there now, look turns it to the creature now
	public void resetCam(int view, bool instant, bool look){
		SmoothFollow follow = Camera.main.GetComponent<SmoothFollow>();
		float size = mycreature.transform.localScale.y;
		follow.target = transform;
		follow.distance = (10.0f + view)*size;
		follow.height = 5.0f*size;
		if (instant){
			Camera.main.transform.position = transform.position - transform.forward*follow.distance + Vector3.up*follow.height;
		}
		if (look){
			Camera.main.transform.LookAt(mycreature.transform);
		}
	}
}
