/*
 * Tank-style controls. Horizontal turns by turnRate degrees per step. Vertical moves along forward
 * by moveSpeed*0.025, so 0.0625 per step at full input. Angular velocity is cleared so collisions
 * cannot spin the body.
 */
using UnityEngine;

public class RaceController : MonoBehaviour {
	private Rigidbody torsoRigidbody;
	private float powerInputH;
	private float powerInputV;
	private bool doJump;
	private float moveSpeed = 2.5f;
	public float turnRate = 2;
	private float jumpHeight = 3.5f;
	public bool stopTriggers;
	public Vector3 lastSpawn;
	
	void Start () {
		lastSpawn = transform.position;
		torsoRigidbody = GetComponent<Rigidbody>();
	}

	void Update () {
		powerInputH = Input.GetAxis("Horizontal");
		powerInputV = Input.GetAxis("Vertical");
		doJump = Input.GetKeyDown("space");
	}

	//movement
	void FixedUpdate() {

		transform.Rotate(0,powerInputH*turnRate,0);
		Vector3 base_Movement = transform.forward * powerInputV * moveSpeed * 0.025f;
		torsoRigidbody.position += new Vector3(base_Movement.x,0,base_Movement.z);

		torsoRigidbody.angularVelocity = Vector3.zero;
	}

	void Die() {
		// stopTriggers lets Die act only once. It disables this script, which stops input and
		// movement, and releases the camera.
		if (!stopTriggers){ 
			stopTriggers = true;
			this.enabled = false;
			Camera.main.GetComponent<SmoothFollow>().target = null;
		} 
	}

	void OnTriggerEnter(Collider c) {
		if (c.gameObject.tag == "DEADLY") {Die();}
		if (c.gameObject.tag == "checkpoint") {
	GameObject.FindGameObjectWithTag("Plane").GetComponent<coinLister>().flashCheckpoint();
// The respawn point is 0.5 above the checkpoint touched last.
lastSpawn = c.gameObject.transform.position+Vector3.up*0.5f;
		}
		// Junk kills only while it moves faster than 3.
		if (c.gameObject.tag == "junk") {if (c.gameObject.GetComponent<Rigidbody>().velocity.magnitude > 3){Die();}}
	}
}
