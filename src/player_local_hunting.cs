using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class player_local_hunting : MonoBehaviour {
	public float turnSpeed = 120.0f; //degrees a second
	private const float SPEED = 6.0f;
	private const float JUMP = 8.0f;
	private float movespeed = SPEED;
	private float jumpheight = JUMP;
	private bool zoomed;
	private float sendTimer;

	public void set_movespeed_(float speed){
		movespeed = speed;
	}
	public void set_jumpheight(float height){
		jumpheight = height;
	}
	public void reset_speed_and_jump_(){
		movespeed = SPEED;
		jumpheight = JUMP;
	}

	//back in the round: normal speeds, no zoom, standing still, the camera behind
	public void on_local_respawn(){
		reset_speed_and_jump_();
		zoom(false, true);
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<shared_functions>().resetCam(0, true, true);
	}

	//aiming narrows the camera's view; Update eases it there unless instant
	public void zoom(bool on, bool instant){
		zoomed = on;
		if (instant){
			Camera.main.fieldOfView = on ? 30.0f : 60.0f;
		}
	}

	//the local player: turn and walk by the axes, jump off the ground, aim with the right mouse button
	void Update () {
		if (!GetComponent<shared_functions>().localPlayer){return;}
		GameObject net = GameObject.FindGameObjectWithTag("netManage");

		if (!net.GetComponent<Map_Control>().disableControls){
			transform.Rotate(0, Input.GetAxis("Horizontal")*turnSpeed*Time.deltaTime, 0);
			transform.position += transform.forward*Input.GetAxis("Vertical")*movespeed*Time.deltaTime;
			if (Input.GetKey(KeyCode.Mouse1) != zoomed){
				zoom(!zoomed, false);
			}
			if (Input.GetKeyDown(KeyCode.Space) && GetComponent<shared_functions>().canJump){
				Rigidbody body = GetComponent<Rigidbody>();
				body.velocity = new Vector3(body.velocity.x, jumpheight, body.velocity.z);
				net.GetComponent<GameplayGod>().net_toAll(5, false, net.GetComponent<Map_Control>().SerializeTransform(net.GetComponent<Map_Control>().localPlayerNumber, gameObject));
			}
		}
		Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, zoomed ? 30.0f : 60.0f, Time.deltaTime*10.0f);

		//the others see where we are ten times a second
		sendTimer += Time.deltaTime;
		if (sendTimer >= 0.1f){
			sendTimer = 0;
			net.GetComponent<GameplayGod>().net_toAll(4, false, net.GetComponent<Map_Control>().SerializeTransform(net.GetComponent<Map_Control>().localPlayerNumber, gameObject));
		}
	}
}
