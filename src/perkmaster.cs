using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class perkmaster : MonoBehaviour {
	public Animation wepSplash;
	public void play_screen_blood(){}
	public void HideLocalPerk(){}
	public void update_ammo_visuals(int ammo, int b){}
	public void StartLocalShrink(){}
}
