using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class perkmaster : MonoBehaviour {
	public Animation wepSplash;
	public Animation screenBlood;
	public GameObject perkIcon; //shown while the local player holds a perk
	public UnityEngine.UI.Text ammoText;
	public UnityEngine.UI.Text shrinkText;
	public int shrinkSeconds = 15;

	public void play_screen_blood(){
		screenBlood.Play("screenblood");
	}
	public void HideLocalPerk(){
		perkIcon.SetActive(false);
	}
	//ammo left of the most; -69 hides it
	public void update_ammo_visuals(int ammo, int most){
		ammoText.text = ammo == -69 ? "" : ammo + "/" + most;
	}

	//the local player's shrink counts down here, then wears off for everyone (32)
	public void StartLocalShrink(){
		// Each call starts its own countdown; two running together both send 32.
		StartCoroutine(shrink_countdown());
	}
	private IEnumerator shrink_countdown(){
		// With shrinkSeconds 15 it shows 15 down to 1, one a second, then clears.
		for (int s = shrinkSeconds; s > 0; s--){
			shrinkText.text = s.ToString();
			yield return new WaitForSeconds(1.0f);
		}
		shrinkText.text = "";
		GameObject net = GameObject.FindGameObjectWithTag("netManage");
		// The player number goes in one byte.
		net.GetComponent<GameplayGod>().net_toAll(32, true, new byte[]{(byte)net.GetComponent<Map_Control>().localPlayerNumber});
	}
}
