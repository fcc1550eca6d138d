/*
 * Mouse-look player control. Mouse X turns the body, and Mouse Y orbits the camera around
 * camFollow. Vertical moves forward and Horizontal strafes. Start turns on SmoothFollow and aims
 * it at a new child object 0.55 above the player.
 */
using UnityEngine;

public class RaceController1 : MonoBehaviour {
	private Rigidbody torsoRigidbody;
	private float powerInputH;
	private float powerInputV;
	private bool doJump;
	private float moveSpeed = 2.5f;
	private float moveSpeedH = 2.5f;
	private float sensitivityV = 7;
	private float sensitivityH = 4;
	private float jumpHeight = 3.5f;
	public bool stopTriggers;
	public Vector3 lastSpawn;
	private bool canJump;
	public GameObject vis;
	public GameObject camFollow;
	
	void Start () {
		lastSpawn = transform.position;
		torsoRigidbody = GetComponent<Rigidbody>();

		Camera.main.gameObject.GetComponent<SmoothFollow>().enabled = true;
		GameObject cameraTarget = new GameObject();
		cameraTarget.transform.parent = this.gameObject.transform;
		cameraTarget.transform.localPosition = Vector3.up * 0.55f;
		Camera.main.GetComponent<SmoothFollow>().target = cameraTarget.transform;
	}

	void Update () {
		torsoRigidbody.transform.Rotate(Vector3.up*Input.GetAxis("Mouse X")*sensitivityH);
		// Pitch turns Mouse Y*7*10*deltaTime degrees per frame about the body's left axis.
		Camera.main.transform.RotateAround(camFollow.transform.position,-transform.right,Input.GetAxis("Mouse Y")*sensitivityV*10*Time.deltaTime);

		// Escape shows and frees the cursor.
		if (Input.GetKey(KeyCode.Escape)) {Cursor.visible = true; Cursor.lockState = CursorLockMode.None;}

		powerInputV = Input.GetAxis("Vertical");
		powerInputH = Input.GetAxis("Horizontal");
		doJump = Input.GetKeyDown("space");
		// The ray starts 0.25 above the origin with length 0.4, so ground up to 0.15 below the
		// origin allows a jump.
		canJump = Physics.Raycast(transform.position + Vector3.up*0.25f,Vector3.down,0.4f);
		
		if (doJump && canJump)
			torsoRigidbody.velocity = new Vector3(torsoRigidbody.velocity.x,jumpHeight,torsoRigidbody.velocity.z);
	}

	//movement
	void FixedUpdate() {

		Vector3 base_Movement = transform.forward * powerInputV * moveSpeed;
		base_Movement += transform.right * powerInputH * moveSpeedH;
		// Full forward input moves 2.5*0.02 = 0.05 per physics step. Adding full strafe makes the
		// step about 0.071.
		base_Movement *= 0.02f;

		torsoRigidbody.transform.position += new Vector3(base_Movement.x,0,base_Movement.z);
	}

	void Die() {
		// Disabling the script stops input and movement, and vis is hidden.
		this.enabled = false;
		vis.SetActive(false);
	}

	void OnTriggerEnter(Collider c) {
		if (c.gameObject.tag == "DEADLY") {Die();}
	}
}
