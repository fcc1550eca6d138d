using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class morpher : MonoBehaviour {
	public Camera snapCam; //has a screenshotTaker

	//frames the creature from the front and takes its picture.
	public Texture2D snap_screenshot(GameObject creature){
		snapCam.transform.position = creature.transform.position + new Vector3(0f, 1f, -4f);
		snapCam.transform.LookAt(creature.transform);
		return snapCam.GetComponent<screenshotTaker>().TakeScreenShot_();
	}
}
