using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class botSelectionControl : MonoBehaviour {
	public void addBot(int a, int b){}
	public void host_remove_bot(int index){}
}
