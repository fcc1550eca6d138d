using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class breeder_anmctr : MonoBehaviour {
	// the breeding room's inventory panel slides shut
	public void closeInv(){
		GetComponent<Animation>().Play("closeInv");
	}
}
