using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class player_local_hunting : MonoBehaviour {
	public void set_movespeed_(float speed){}
	public void set_jumpheight(float height){}
	public void reset_speed_and_jump_(){}
	public void on_local_respawn(){}
	public void zoom(bool on, bool instant){}
}
