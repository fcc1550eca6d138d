using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Diving_ControlScr1 : MonoBehaviour {
	public int spawnIndex;
	public bool shootMe;
	public float power = 50;
	public float angle = 45;//degrees above the horizon
	public bool camLerp;
	public bool canControl = true;
	public GameObject player;//has Diving_playerScr1
	public LineRenderer ray;//shows the aim

	Vector3 home;

	void Start () {
		home = Camera.main.transform.position;
	}

	void Update () {
		if (!canControl) {
			return;
		}
		// up/down tilts the aim, left/right sets the power
		angle = Mathf.Clamp (angle + Input.GetAxis ("Vertical") * 60 * Time.deltaTime, 0, 90);
		power = Mathf.Clamp (power + Input.GetAxis ("Horizontal") * 40 * Time.deltaTime, 10, 100);
		UpdateRay ();

		// the player shoots on its next bounce once it has waited
		if (Input.GetKeyDown (KeyCode.Space)) {
			shootMe = true;
			player.GetComponent<Diving_playerScr1> ().wait ();
			camLerp = true;
			canControl = false;
			Camera.main.GetComponent<PerspectiveSwitcher> ().Switch ();
		}
	}

	// the camera follows the shot, then eases back
	void LateUpdate () {
		Transform cam = Camera.main.transform;
		Vector3 to = camLerp ? new Vector3 (player.transform.position.x, player.transform.position.y, home.z) : home;
		cam.position = Vector3.Lerp (cam.position, to, Time.deltaTime * 3);
	}

	// the aim line: from the player along the angle, as long as the power
	public void UpdateRay(){
		Vector3 from = player.transform.position;
		ray.SetPosition (0, from);
		ray.SetPosition (1, from + new Vector3 (Mathf.Cos (Mathf.Deg2Rad * angle), Mathf.Sin (Mathf.Deg2Rad * angle), 0) * power * 0.05f);
	}
}
