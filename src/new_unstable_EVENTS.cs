/*
 * Turns blades on by stage: startEvents(2) leaves blades 0 and 1 on, the rest off.
 */
using UnityEngine;

public class new_unstable_EVENTS : MonoBehaviour {
	public GameObject[] blades; //hazards: each stage starts one more

	public void startEvents(int stage){
		for (int i=0; i<blades.Length; i++){
			blades[i].SetActive(i < stage);
		}
	}

	public void reset_blades(){
		foreach (GameObject blade in blades){
			blade.SetActive(false);
		}
	}
}
