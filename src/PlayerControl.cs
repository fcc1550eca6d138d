/*
 * Side-view player control. The Horizontal axis shifts the transform along x, and z is pinned to
 * 0. Space sets the vertical velocity to jumpHeight when the player is grounded and Map_Control
 * does not disable controls. Touching a junk trigger relaunches the player along the junk's
 * forward axis. A helper object, spotter_creature, trails the player and turns toward the
 * direction of travel, and the player's rotation eases toward it.
 */
using UnityEngine;

public class PlayerControl : MonoBehaviour {
	public bool debug_mode = false;
	//physical limits
	private bool colliding = false;
	public float moveSpeed;
	private Collider torsoCollider;
	private float jumpHeight = 8;
	//control
	private float powerInput;
	public Vector3 lastSpawn;
	private GameObject spotter_creature;
	private bool doJump;
	private float width;
	//debug
	public GameObject view_follow;
	

	public AudioClip bounceA;
	public AudioClip bounceB;
	private bool bounceIterator;
	
	void Start () {
		if (debug_mode) {
			Camera.main.GetComponent<Animation>().Stop();
			// Debug mode doubles gravity to 19.62 and makes the camera follow an empty object,
			// which Update moves onto the player.
			Physics.gravity = Vector3.down*9.81F*2;
			
			view_follow = new GameObject();
			Camera.main.GetComponent<SmoothFollow>().enabled = true;
			Camera.main.GetComponent<SmoothFollow>().target = view_follow.transform;
		}
		moveSpeed = 6.2999997f;
		lastSpawn = transform.position;
		torsoCollider = GetComponent<Collider>();
		spotter_creature = new GameObject();
		spotter_creature.name = "spotter_creature";
	}

	public void play_bounce() {
		GetComponent<AudioSource>().PlayOneShot(
		    					(  bounceIterator  )  ?  bounceA  :  bounceB, 1f);
		bounceIterator = !bounceIterator;
	}
	void OnTriggerEnter(Collider c) {
		if (c.gameObject.tag == "junk") {
			float exitSpeed = GetComponent<Rigidbody>().velocity.magnitude+2.5f;
			// Exit speed is the current speed plus 2.5, but at least 9. For example, speed 4 gives
			// 6.5, raised to 9, and the velocity applied is 9*0.9 = 8.1.
			if (exitSpeed < 9) {exitSpeed = 9;}
			GetComponent<Rigidbody>().velocity = c.gameObject.transform.rotation * (Vector3.forward*exitSpeed*0.9f);
			play_bounce();
		}
	}

	void Update () {
		powerInput = Input.GetAxis("Horizontal");
		doJump = Input.GetKeyDown("space") && !(
								 GameObject.FindGameObjectWithTag("netManage")
				                          .GetComponent<Map_Control>().disableControls);

		bool isGrounded = false;
		
		if (debug_mode) {
			// Three downward rays of length 0.2 start 0.1 above the origin: one 0.3 behind, one
			// 0.3 ahead and one at the centre. Any hit counts as grounded.
			isGrounded = Physics.Raycast(transform.position + Vector3.up*0.1f - transform.rotation*Vector3.forward*0.3f ,Vector3.down,0.2f);
			isGrounded |= Physics.Raycast(transform.position + Vector3.up*0.1f + transform.rotation*Vector3.forward*0.3f ,Vector3.down,0.2f);
			isGrounded |= Physics.Raycast(transform.position + Vector3.up*0.1f,Vector3.down,0.2f);
		} else {
			isGrounded = GetComponent<shared_functions>().canJump;
		}

		if (doJump && isGrounded)
			GetComponent<Rigidbody>().velocity = 
					new Vector3(GetComponent<Rigidbody>().velocity.x,jumpHeight,
								GetComponent<Rigidbody>().velocity.z);
	
		transform.position = new Vector3(transform.position.x,transform.position.y,0);

		if (view_follow != null) {view_follow.transform.position = transform.position;}
	}

	//movement
	void FixedUpdate() {
		//collision detection
		RaycastHit hit;
		colliding = GetComponent<Rigidbody>().SweepTest(Vector3.down,out hit,0.2f);

		// -Vector3.left is +x, so positive input moves right. Each step shifts by
		// input*moveSpeed*0.01, so full input moves 0.063.
		Vector3 powerInput_offset = -Vector3.left*powerInput*moveSpeed;

		
		transform.position += new Vector3(powerInput_offset.x,0,powerInput_offset.z)*0.02f*0.5f;
		
		
		//tilt creature
		float tip = spotter_creature.transform.position.x - transform.position.x;
		if (Mathf.Abs(tip)>0.02f) {spotter_creature.transform.LookAt(spotter_creature.transform.position + Vector3.left*tip);}

		transform.rotation = Quaternion.Lerp(transform.rotation,spotter_creature.transform.rotation,Time.deltaTime*7f);

		spotter_creature.transform.position = transform.position;

		
	}
}
