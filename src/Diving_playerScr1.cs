/*
 * Runs a springboard diver whose turn data lives on a separate controller. The controller's
 * `spawnIndex`, `shootMe`, `power` and `angle` are read here, and `camLerp` and `canControl` are
 * written back. Contact with the board starts a press-and-spring cycle in `Update`, and release
 * launches the diver only when both the local `doJump` and the controller's `shootMe` are set.
 * Death hides the `hide` object until `ResetPos`, which `doNextTurn` calls after the shot, moves
 * the diver to the controller's current spawn.
 */
using UnityEngine;
using System.Collections;

public class Diving_playerScr1 : MonoBehaviour {
	public GameObject parentController;
	GameObject divingBoard;
	public GameObject hide;
	GameObject varHolder;

	int stickIndex = 0;
	bool ignoreBoard;
	bool isDead;
	/// <summary>
	/// Set one second after `wait()`. Together with the controller's `shootMe`, it decides between
	/// a launch and a hop on release.
	/// </summary>
	bool doJump;

	/// <summary>
	/// Captured in `Start`, before the random height is added, and reapplied on every reset, so the
	/// diver keeps its starting depth.
	/// </summary>
	float initZ;

	// Use this for initialization
	void Start () {
		initZ = transform.position.z;
		varHolder = GameObject.FindGameObjectWithTag ("Plane");
		transform.position += Vector3.up*Random.Range(0,3f);
	}

	void OnTriggerEnter(Collider c){

		if (!isDead) {
			if (c.gameObject.tag == "checkpoint") {
				// Checkpoints advance the controller's spawn index with no local-player check, and
				// the checkpoint is destroyed so it counts once.
				parentController.GetComponent<Diving_ControlScr1> ().spawnIndex++;
				parentController.GetComponent<Diving_ControlScr1> ().UpdateRay ();
				Destroy (c.gameObject);
			}

			if (c.gameObject.tag == "Physix" && !ignoreBoard) {
				divingBoard = (c.gameObject.transform.parent.gameObject);
				GetComponent<Rigidbody> ().isKinematic = true;
				transform.parent = divingBoard.transform;
				stickIndex = 1;
			}
			if (c.gameObject.tag == "DEADLY") {

				// Hiding `hide` and setting `isDead` both last until `ResetPos` shows it again and
				// clears the flag.
				hide.SetActive (false);
				isDead = true;
			}
			if (c.gameObject.tag == "Finish") {
				GetComponent<Rigidbody> ().velocity = c.gameObject.transform.rotation*Vector3.left * c.gameObject.GetComponent<trampoline_var> ().FORCE;
			}
		}
	}

	public void ResetPos(){
		// The index chooses the background here and the spawn point below, so it must stay within
		// the `spawns` array.
		switch (parentController.GetComponent<Diving_ControlScr1> ().spawnIndex) {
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
		}
		stickIndex = 0;
		ignoreBoard = false;
		hide.SetActive (true);
		isDead = false;

		// Example: a spawn at (4, 2, 9) places the diver at (5, 2.3, `initZ`).
		Vector3 temp = varHolder.GetComponent<diving_variables> ().spawns [parentController.GetComponent<Diving_ControlScr1> ().spawnIndex].transform.position + new Vector3 (1, 0.3f, 0);
		transform.position = new Vector3 (temp.x, temp.y, initZ);

		GetComponent<Rigidbody> ().velocity = Vector3.zero;
		GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;
	}


	/// <summary>
	/// Same timing as in the other diver: 4 s, plus 1.5 s if alive. The camera switch and control
	/// handover happen on every copy here, not only for a local player.
	/// </summary>
	IEnumerator doNextTurn(){
		yield return new WaitForSeconds (4f);
		if (!isDead) {
			yield return new WaitForSeconds (1.5f);
		}
		Camera.main.gameObject.GetComponent<PerspectiveSwitcher> ().Switch ();
		parentController.GetComponent<Diving_ControlScr1> ().camLerp = false;
		parentController.GetComponent<Diving_ControlScr1> ().canControl = true;

		ResetPos ();
	}

	/// <summary>
	/// Arms the launch: `doJump` turns true only after a one-second delay.
	/// </summary>
	public void wait(){
		StartCoroutine (waitBounce());
	}

	IEnumerator waitBounce(){
		yield return new WaitForSeconds (1f);
		doJump = true;
	}

	// Update is called once per frame
	void Update () {
		// This runs the board cycle per frame, so the Lerp factor `deltaTime`*10 varies with frame
		// rate. At 60 fps it is about 0.17 per frame.
		if (divingBoard != null) {
			if (stickIndex == 0 && !ignoreBoard) {
				transform.rotation = Quaternion.Euler (0, 90, 0);

			} else if (stickIndex == 1) {

				divingBoard.transform.localPosition = Vector3.Lerp (divingBoard.transform.localPosition, new Vector3 (0.2f, -0.9f, 0.8f), Time.deltaTime * 10);
				divingBoard.transform.localRotation = Quaternion.Lerp (divingBoard.transform.localRotation, Quaternion.Euler (15, 0, 0), Time.deltaTime * 10);

				if (divingBoard.transform.localRotation.x > Quaternion.Euler (14, 0, 0).x) {
					stickIndex = 2;
				
				}
			} else if (stickIndex == 2) {
				divingBoard.transform.localPosition = Vector3.Lerp (divingBoard.transform.localPosition, new Vector3 (0.2f, -0.75f, 0.8f), Time.deltaTime * 20);
				divingBoard.transform.localRotation = Quaternion.Lerp (divingBoard.transform.localRotation, Quaternion.Euler (-5, 0, 0), Time.deltaTime * 20);
				if (divingBoard.transform.localRotation.x < Quaternion.Euler (-2, 0, 0).x) {
					divingBoard.transform.localRotation = Quaternion.identity;
					// Lifts the diver 0.3 units in board space while still parented, clearing the
					// board before physics resumes.
					transform.localPosition += Vector3.up * 0.3f;
					GetComponent<Rigidbody> ().isKinematic = false;
					stickIndex = 0;
					transform.parent = null;

					// Both flags must be set, and `ShootPlayer` clears both, so each arming gives
					// one launch.
					if (doJump && parentController.GetComponent<Diving_ControlScr1> ().shootMe) {
						ShootPlayer ();
					} else {
						GetComponent<Rigidbody> ().velocity = Vector3.up * 4;
					}
				}
			}
		}
	}
	void ShootPlayer(){
		doJump = false;
		ignoreBoard = true;
		parentController.GetComponent<Diving_ControlScr1> ().shootMe = false;
		float s = 7.5f;
		
		// Force is the controller's `power` times 7.5 along its `angle`. Example: power 50 at 60
		// degrees gives about (187.5, 324.8, 0).
		Vector3 shootMeHarder = new Vector3 (parentController.GetComponent<Diving_ControlScr1> ().power * s * Mathf.Cos (Mathf.Deg2Rad * parentController.GetComponent<Diving_ControlScr1> ().angle),  parentController.GetComponent<Diving_ControlScr1> ().power * s * Mathf.Sin (Mathf.Deg2Rad * parentController.GetComponent<Diving_ControlScr1> ().angle), 0);

		GetComponent<Rigidbody> ().AddForce (shootMeHarder);


		StartCoroutine (doNextTurn ());
	}
}
