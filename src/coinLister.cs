using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class coinLister : MonoBehaviour {
	public GameObject checkpointFlash; //shown for a moment when a checkpoint is passed

	public void flashCheckpoint(){
		// Stopping first keeps an earlier flash from hiding this one early.
		StopAllCoroutines();
		StartCoroutine(flash());
	}

	IEnumerator flash(){
		checkpointFlash.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		checkpointFlash.SetActive(false);
	}
}
