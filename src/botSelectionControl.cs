using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Steamworks;

public class botSelectionControl : MonoBehaviour {
	//the kinds of bot one can add
	public string[] botNames = {"Blobby", "Cubert", "Wobbles", "Spike"};

	//a bot of that kind in that slot of lobbyGod.AI_names_
	public void addBot(int kind, int slot){
		GameObject.FindGameObjectWithTag("netManage").GetComponent<lobbyGod>().AI_names_.Insert(slot, botNames[kind]);
	}

	public void host_remove_bot(int index){
		lobbyGod lobby = GameObject.FindGameObjectWithTag("netManage").GetComponent<lobbyGod>();
		if (!lobby.host){return;}
		lobby.AI_names_.RemoveAt(index);
		lobby.HOST_UPDATE_BOTLIST(false, CSteamID.Nil);
		GetComponent<mainMenu_ctr>().removeAllPlayers();
		lobby.rebuildPlayers(false);
	}
}
