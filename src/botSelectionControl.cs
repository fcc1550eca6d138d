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

	//the bot picker's button: the host adds a bot of that kind at the end of the list
	public void host_add_bot(int kind){
		lobbyGod lobby = GameObject.FindGameObjectWithTag("netManage").GetComponent<lobbyGod>();
		if (!lobby.host){return;}
		addBot(kind, lobby.AI_names_.Count);
		send_and_show(lobby);
	}

	public void host_remove_bot(int index){
		lobbyGod lobby = GameObject.FindGameObjectWithTag("netManage").GetComponent<lobbyGod>();
		if (!lobby.host){return;}
		lobby.AI_names_.RemoveAt(index);
		send_and_show(lobby);
	}

	//the others get the new list; the host's entries show it
	private void send_and_show(lobbyGod lobby){
		lobby.HOST_UPDATE_BOTLIST(false, CSteamID.Nil);
		GetComponent<mainMenu_ctr>().removeAllPlayers();
		lobby.rebuildPlayers(false);
	}
}
