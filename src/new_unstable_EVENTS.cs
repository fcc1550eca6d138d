using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class new_unstable_EVENTS : MonoBehaviour {
	public void startEvents(int stage){}
	public void reset_blades(){}
}
