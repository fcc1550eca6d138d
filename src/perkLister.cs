using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class perkLister : MonoBehaviour {
	public void recieved_spawn_perk(int spawn){}
	public void recieved_spawn_weapon(int spawn){}
}
