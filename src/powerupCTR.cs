/*
 * The local player spends its held perk with E by sending packet 8; usePerk_ then raises speed
 * (perk 0) or jump (any other) on player_local_hunting for perkSeconds and resets both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class powerupCTR : MonoBehaviour {
	/// <summary>
	/// -1 means no perk is held, and Update then ignores E.
	/// </summary>
	public int myperk_ = -1;
	public const int perkKinds = 2; //0 speed, 1 high jump
	public float perkSeconds = 8.0f;
	private int running = -1;

	//the local player uses its perk with E; everyone runs it (8 = [8, perk, player])
	void Update () {
		GameObject net = GameObject.FindGameObjectWithTag("netManage");
		if (myperk_ == -1 || !GetComponent<shared_functions>().localPlayer || net.GetComponent<Map_Control>().disableControls){return;}
		if (Input.GetKeyDown(KeyCode.E)){
			net.GetComponent<GameplayGod>().net_toAll(8, true, new byte[]{(byte)myperk_, (byte)net.GetComponent<Map_Control>().localPlayerNumber});
			myperk_ = -1;
			net.GetComponent<Map_Control>().perklord.GetComponent<perkmaster>().HideLocalPerk();
		}
	}

	public void usePerk_(int perk){
		// Ends any running perk and its timer first, so an old coroutine can't reset the new perk
		// early.
		undoPerk();
		StopAllCoroutines();
		StartCoroutine(run_perk(perk));
	}

	//a perk lasts perkSeconds
	private IEnumerator run_perk(int perk){
		running = perk;
		if (perk == 0){
			GetComponent<player_local_hunting>().set_movespeed_(12.0f);
		}else{
			GetComponent<player_local_hunting>().set_jumpheight(16.0f);
		}
		yield return new WaitForSeconds(perkSeconds);
		undoPerk();
	}

	//the running perk wears off
	public void undoPerk(){
		// Nothing is running: leave speed and jump as they are.
		if (running == -1){return;}
		running = -1;
		GetComponent<player_local_hunting>().reset_speed_and_jump_();
	}
}
