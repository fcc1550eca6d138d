using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class breedManager : MonoBehaviour {
	public void configure_for_nextRoom_(){}
}
