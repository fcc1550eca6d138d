using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PerspectiveSwitcher : MonoBehaviour {
	// toggles the camera between perspective and orthographic
	public void Switch(){
		Camera cam = GetComponent<Camera> ();
		cam.orthographic = !cam.orthographic;
	}
}
