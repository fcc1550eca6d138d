/*
 * Turns the checkpoint green and stores its position as the respawn point the first time the local
 * player's collider enters it; `state` then stays 1, so later entries do nothing.
 */
using UnityEngine;

public class CheckpointBehaviour : MonoBehaviour {
	public GameObject flare;
	public GameObject lt;

	int state = 0;// 0 if closed, 1 if open

	// Use this for initialization
	void Start () {
		state = 0;
	}

	void OnTriggerEnter(Collider c){

		if (c.gameObject.tag == "Player" && state == 0) {

			// The collider sits two levels below the object that holds `cubeParent`, and that
			// component's `parentPlayer` is the object checked for `localPlayer`.
			GameObject player_ = c.gameObject.transform.parent.parent.gameObject.GetComponent<cubeParent> ().parentPlayer;
			if (player_.GetComponent<shared_functions> ().localPlayer) {
			
				
				Color nc = Color.green;
				flare.GetComponent<ParticleSystem> ().startColor = nc;

				lt.GetComponent<Light> ().color = nc;

				GameObject.FindGameObjectWithTag ("netManage").GetComponent <Map_Control> ().last_checkpoint = transform.position;

				state = 1;
			}
		}
	}
}
