using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Diving_ControlScr : MonoBehaviour {
	public bool camLerp;
	public bool canControl = true;
	public float angle = 45;//degrees above the horizon
	public float power = 50;
	public LineRenderer ray;//shows the aim

	Map_Control map;
	Vector3 home;

	void Start () {
		map = GameObject.FindGameObjectWithTag ("netManage").GetComponent<Map_Control> ();
		home = transform.position;
	}

	GameObject me(){
		return map.playerObjects [map.localPlayerNumber];
	}

	void Update () {
		if (!canControl || me () == null) {
			return;
		}
		// up/down tilts the aim, left/right sets the power
		angle = Mathf.Clamp (angle + Input.GetAxis ("Vertical") * 60 * Time.deltaTime, 0, 90);
		power = Mathf.Clamp (power + Input.GetAxis ("Horizontal") * 40 * Time.deltaTime, 10, 100);
		UpdateRay ();

		if (Input.GetKeyDown (KeyCode.Space)) {
			me ().GetComponent<Diving_playerScr> ().jump (angle, power);
			camLerp = true;
			canControl = false;
			GetComponent<PerspectiveSwitcher> ().Switch ();
		}
	}

	// the camera follows the shot, then eases back
	void LateUpdate () {
		if (me () == null) {
			return;
		}
		Vector3 to = camLerp ? new Vector3 (me ().transform.position.x, me ().transform.position.y, home.z) : home;
		transform.position = Vector3.Lerp (transform.position, to, Time.deltaTime * 3);
	}

	// the aim line: from the player along the angle, as long as the power
	public void UpdateRay(){
		Vector3 from = me ().transform.position;
		ray.SetPosition (0, from);
		ray.SetPosition (1, from + new Vector3 (Mathf.Cos (Mathf.Deg2Rad * angle), Mathf.Sin (Mathf.Deg2Rad * angle), 0) * power * 0.05f);
	}
}
