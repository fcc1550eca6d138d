using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class shared_functions : MonoBehaviour {
	public GameObject mycreature;
	public bool localPlayer;
	public bool REAL_PLAYER;
	public GameObject AI_controller;
	public int HEALTH_;
	public bool isZombie;
	public bool shrinkEnabled;
	public bool polarizerEnabled;
	public int polarizerKiller;
	public bool canJump;
	public void on_all_respawn(int a){}
	public void resetCam(int a, bool b, bool c){}
}
