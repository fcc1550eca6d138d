using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class powerupCTR : MonoBehaviour {
	public int myperk_ = -1;
	public void usePerk_(int perk){}
	public void undoPerk(){}
}
