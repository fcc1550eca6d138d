using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class diving_variables : MonoBehaviour {
	public GameObject[] spawns;
	public GameObject[] backgrounds;//one a stage
	public bool doRave;

	int shown;

	// shows background index and hides the rest
	public void changeBG(int index){
		shown = index;
		for (int i = 0; i < backgrounds.Length; i++) {
			backgrounds [i].SetActive (i == index);
		}
	}

	public void start_rave(){
		doRave = true;
	}

	// the rave flicks through the backgrounds, one a frame
	void Update () {
		if (doRave) {
			changeBG ((shown + 1) % backgrounds.Length);
		}
	}
}
