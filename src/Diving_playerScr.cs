/*
 * Drives one diver on a springboard. Touching the board parents the diver to it, and `FixedUpdate`
 * presses the board down and lets it spring back. On release the diver is either launched with the
 * stored angle and power or given a small hop. `jump()` arms the launch one second later,
 * `ShootPlayer` starts `doNextTurn`, and that coroutine gives control back to the camera script
 * and calls `ResetPos`. Checkpoints advance `myspawn`, which picks both the respawn point and the
 * background.
 */
using UnityEngine;
using System.Collections;

public class Diving_playerScr : MonoBehaviour {
	GameObject divingBoard;
	GameObject varHolder;

	/// <summary>
	/// Board phase: 0 is free, 1 is pressing the board down, and 2 is springing back up.
	/// </summary>
	int stickIndex = 0;
	/// <summary>
	/// While true, the board trigger and the facing fix in `FixedUpdate` are skipped. This lasts
	/// all flight after a shot, or 0.6 s after a plain hop, so the diver is not caught again at
	/// once.
	/// </summary>
	bool ignoreBoard;
	bool isDead;
	bool flying; //shot off the board, until the next turn

	public float power;//the force of the catapult
	public float angle;//the angle relative to the horizon

	public float initZ_;

	public int myspawn;

	bool shootMe;

	// Use this for initialization
	void Start () {
        bounce_noises = GameObject.FindGameObjectWithTag("netManage").GetComponent<Music_Control>().diveNoises;
		varHolder = GameObject.FindGameObjectWithTag ("Plane");
		// Adds a random height of 0 to 3 units, so divers do not start stacked exactly.
		transform.position += Vector3.up*Random.Range(0,3f);
	}
	public AudioClip[] bounce_noises;


	void Update(){
		// the reset key ends a turn in flight; before the shot no next turn would respawn the player
		if (Input.GetKeyDown (KeyCode.R) && !isDead && flying) {
			die ();
		}
	}


	void OnTriggerEnter(Collider c){

		if (!isDead) {
			if (c.gameObject.tag == "checkpoint" && GetComponent<shared_functions>().localPlayer) {
				// The checkpoint is destroyed after counting, so it cannot raise `myspawn` or add
				// its 10 points twice.
				myspawn++;
				Camera.main.GetComponent<Diving_ControlScr> ().UpdateRay ();
				Destroy (c.gameObject);
				GameObject.FindGameObjectWithTag ("netManage").GetComponent <Map_Control> ().scores[GameObject.FindGameObjectWithTag ("netManage").GetComponent <Map_Control> ().localPlayerNumber]+=10;


				GameObject.FindGameObjectWithTag ("netManage").GetComponent< GameplayGod > ().pregame_fade.GetComponent < pregame_fade_scr > ().updateScores (
					GameObject.FindGameObjectWithTag ("netManage").GetComponent < Map_Control > ().scores
				);

				// The two-byte payload carries a tag value and the scorer's player number, sent to
				// every peer.
				byte[] info = new byte[2];
				info [0] = 9;
				info [1] = (byte)GameObject.FindGameObjectWithTag ("netManage").GetComponent < Map_Control > ().localPlayerNumber;
				GameObject.FindGameObjectWithTag ("netManage").GetComponent < GameplayGod > ().net_toAll (14, false, info);
			}

			// The `stickIndex == 0` guard stops a second trigger from restarting the press while
			// the diver is already riding the board.
			if (c.gameObject.tag == "Physix" && !ignoreBoard && stickIndex == 0) {
				divingBoard = (c.gameObject.transform.parent.gameObject);
				GetComponent<Rigidbody> ().isKinematic = true;
				transform.parent = divingBoard.transform;
				stickIndex = 1;
			}
			if (c.gameObject.tag == "DEADLY") {
				die ();
			}
			if (c.gameObject.tag == "Finish") {
				
				// Replaces the velocity rather than adding to it: the trampoline's rotation turns
				// `Vector3.left` into its launch direction, scaled by `FORCE`.
				GetComponent<Rigidbody> ().velocity = c.gameObject.transform.rotation*Vector3.left * c.gameObject.GetComponent<trampoline_var> ().FORCE;
			}
		}
	}

	/// <summary>
	/// Only sets the flag. That blocks all triggers until `ResetPos` clears it, and it cuts
	/// `doNextTurn`'s wait to 4 s.
	/// </summary>
	void die(){
		isDead = true;

	}

	public void ResetPos(){
		if (GetComponent<shared_functions> ().localPlayer) {
			
			// Only the local player changes the shared background and the achievement. Every copy
			// still resets its own position below.
			switch (myspawn) {
			case 0://start
				GameObject.FindGameObjectWithTag ("Plane").GetComponent <diving_variables> ().changeBG (0);
				break;
			case 1:
				break;
			case 2://hydro
				GameObject.FindGameObjectWithTag ("Plane").GetComponent <diving_variables> ().changeBG (3);
				break;
			case 3:
				break;
			case 4://pyro
				GameObject.FindGameObjectWithTag ("Plane").GetComponent <diving_variables> ().changeBG (4);
				break;
			case 5://audio
				GameObject.FindGameObjectWithTag ("Plane").GetComponent <diving_variables> ().changeBG (1);
				break;
			case 6:
				break;
			case 7://electro
				GameObject.FindGameObjectWithTag ("Plane").GetComponent <diving_variables> ().changeBG (2);
				break;
			case 8:
				GameObject.FindGameObjectWithTag ("Plane").GetComponent <diving_variables> ().start_rave ();
				break;
			case 9://core origin
				GameObject.FindGameObjectWithTag ("Plane").GetComponent <diving_variables> ().changeBG (5);


				GameObject.FindGameObjectWithTag ("Plane").GetComponent <diving_variables> ().doRave = false;
				break;
			case 10:
				
				break;
			case 11://finish

				Steamworks.SteamUserStats.SetAchievement ("achieve_dive");
				Steamworks.SteamUserStats.StoreStats ();	

				break;
			}
		}


		stickIndex = 0;
		ignoreBoard = false;
		isDead = false;
		flying = false;

		// Example: a spawn at (10, 5, 2) puts the diver at (11, 5.3, `initZ_`), so the depth stays
		// fixed whatever the spawn's z. `myspawn` must stay within `spawns`.
		Vector3 temp = varHolder.GetComponent<diving_variables> ().spawns [myspawn].transform.position + new Vector3 (1, 0.3f, 0);
		transform.position = new Vector3 (temp.x, temp.y, initZ_);

		GetComponent<Rigidbody> ().velocity = Vector3.zero;
		GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;
	}


	/// <summary>
	/// Waits 4 s, plus 1.5 s more if the diver is still alive. Dying in flight, for example with R,
	/// therefore shortens the pause.
	/// </summary>
	IEnumerator doNextTurn(){
		yield return new WaitForSeconds (4f);
		if (!isDead) {
			yield return new WaitForSeconds (1.5f);
		}
		if (GetComponent<shared_functions> ().localPlayer) {
			Camera.main.gameObject.GetComponent<PerspectiveSwitcher> ().Switch ();
			Camera.main.GetComponent<Diving_ControlScr> ().camLerp = false;
			Camera.main.GetComponent<Diving_ControlScr> ().canControl = true;
		}


		ResetPos ();
	}

	/// <summary>
	/// The launch is not immediate: `waitJump` sets `shootMe` a second later, and the shot happens
	/// on the next board release after that.
	/// </summary>
	public void jump(float angle_, float power_){
		StartCoroutine (waitJump ());
		power = power_;
		angle = angle_;
	}

	IEnumerator waitJump(){
		
		yield return new WaitForSeconds (1f);
		shootMe = true;
	}

	void FixedUpdate () {
		if (divingBoard != null) {
			if (stickIndex == 0 && !ignoreBoard) {
				transform.rotation = Quaternion.Euler (0, 90, 0);

			} else if (stickIndex == 1) {

				// In `FixedUpdate`, `Time.deltaTime` is the fixed step, so with 0.02 s each step
				// closes 20% of the remaining gap toward the 15-degree tilt.
				divingBoard.transform.localPosition = Vector3.Lerp (divingBoard.transform.localPosition, new Vector3 (0.2f, -0.9f, 0.8f), Time.deltaTime * 10);
				divingBoard.transform.localRotation = Quaternion.Lerp (divingBoard.transform.localRotation, Quaternion.Euler (15, 0, 0), Time.deltaTime * 10);

				// For a pure x rotation, the quaternion's x is sin(half angle), so this fires once
				// the tilt passes about 14 degrees. The Lerp alone would never reach 15 exactly.
				if (divingBoard.transform.localRotation.x > Quaternion.Euler (14, 0, 0).x) {
					stickIndex = 2;

					// The integer `Random.Range` picks index 0, 1 or 2, so `diveNoises` needs at
					// least three clips here and a fifth for the launch sound.
					GetComponent <AudioSource>().PlayOneShot(bounce_noises[Random.Range(0,3)], 1);
				}
			} else if (stickIndex == 2) {
				divingBoard.transform.localPosition = Vector3.Lerp (divingBoard.transform.localPosition, new Vector3 (0.2f, -0.75f, 0.8f), Time.deltaTime * 20);
				divingBoard.transform.localRotation = Quaternion.Lerp (divingBoard.transform.localRotation, Quaternion.Euler (-5, 0, 0), Time.deltaTime * 20);
				// A tilt past -2 degrees gives a negative x. The board is then snapped level, and
				// the diver is freed to physics and unparented.
				if (divingBoard.transform.localRotation.x < Quaternion.Euler (-2, 0, 0).x) {
					divingBoard.transform.localRotation = Quaternion.identity;
					GetComponent<Rigidbody> ().isKinematic = false;
					stickIndex = 0;
					transform.parent = null;

					if (shootMe) {
						
						ShootPlayer ();
					} else {
						
						// Without a shot armed, the diver only hops at 4 units/s up, and
						// `ignoreBoard` briefly prevents the board from catching them again on the
						// same contact.
						StartCoroutine (no_double_jump ());
						GetComponent<Rigidbody> ().velocity = Vector3.up * 4;
					}
				}
			}
		}
	}

	IEnumerator no_double_jump(){
		ignoreBoard = true;
		yield return new WaitForSeconds (0.6f);
		ignoreBoard = false;
	}


	void ShootPlayer(){
		GetComponent <AudioSource>().PlayOneShot(bounce_noises[4], 1);

		shootMe = false;
		flying = true;
		ignoreBoard = true;

		float s = 7.5f;

		// The force is `power` times 7.5 along the angle. Example: power 100 at 30 degrees gives
		// about (649.5, 375, 0), with nothing on z.
		Vector3 shootMeHarder = new Vector3 (power * s * Mathf.Cos (Mathf.Deg2Rad * angle),  power * s * Mathf.Sin (Mathf.Deg2Rad * angle), 0);

		GetComponent<Rigidbody> ().AddForce (shootMeHarder);


		StartCoroutine (doNextTurn ());
	}
}
