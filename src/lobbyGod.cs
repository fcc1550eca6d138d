using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Steamworks;

public class lobbyGod : MonoBehaviour {
	public bool host;
	public bool inLobby;
	public ulong current_lobbyID;
	public List<CSteamID> fully_connected_ = new List<CSteamID>();
	public bool dont_change_list;
	public IEnumerator packet_repeater;
	public List<string> AI_names_ = new List<string>();
	public bool steam_started;

	protected Callback<LobbyChatUpdate_t> Callback_lobbyChange = null;

	void Start () {
		steam_started = SteamAPI.Init();
		Callback_lobbyChange = Callback<LobbyChatUpdate_t>.Create(new Callback<LobbyChatUpdate_t>.DispatchDelegate(OnLobbyChange));
		packet_repeater = welcome_repeater();
		StartCoroutine(packet_repeater);
	}

	//in the lobby, everyone says welcome (0) to the others about once a second, until the game starts (2 stops it)
	private IEnumerator welcome_repeater(){
		while (true){
			yield return new WaitForSeconds(1.0f);
			if (inLobby){
				GetComponent<GameplayGod>().net_toAll(0, false, new byte[0]);
			}
		}
	}

	//someone joined or left the lobby: the entries again (packet 2 holds the list)
	private void OnLobbyChange(LobbyChatUpdate_t change){
		if (dont_change_list){return;}
		Camera.main.GetComponent<mainMenu_ctr>().removeAllPlayers();
		rebuildPlayers(false);
		//whoever left or was kicked is no longer connected
		fully_connected_.RemoveAll(who => !GetComponent<GameplayGod>().lobby_members_.Contains(who));
		Camera.main.GetComponent<mainMenu_ctr>().totalConnected = fully_connected_.Count;
	}

	//the lobby's members, in the lobby's order, are the players.
	public void rebuildPlayers(bool refresh){
		if (dont_change_list){return;}
		GameplayGod god = GetComponent<GameplayGod>();
		god.lobby_members_.Clear();
		god.lobby_names_.Clear();
		CSteamID lobby = (CSteamID)current_lobbyID;
		for (int i=0; i<SteamMatchmaking.GetNumLobbyMembers(lobby); i++){
			CSteamID member = SteamMatchmaking.GetLobbyMemberByIndex(lobby, i);
			god.lobby_members_.Add(member);
			god.lobby_names_.Add(SteamFriends.GetFriendPersonaName(member));
		}

		if (Application.loadedLevelName != "CONNECT"){return;}
		mainMenu_ctr menu = Camera.main.GetComponent<mainMenu_ctr>();
		for (int i=0; i<god.lobby_names_.Count; i++){
			menu.add_player_entry(god.lobby_names_[i], i, true);
		}
		for (int i=0; i<AI_names_.Count; i++){
			menu.add_player_entry(AI_names_[i], i, false);
		}
	}
	public void clearbotlist(){
		AI_names_.Clear();
	}

	//packet 34 = [34, count, then slot and kind per bot], to `who` or to everyone else
	public void HOST_UPDATE_BOTLIST(bool toOne, CSteamID who){
		string[] kinds = Camera.main.GetComponent<botSelectionControl>().botNames;
		byte[] msg = new byte[1+AI_names_.Count*2];
		msg[0] = (byte)AI_names_.Count;
		for (int i=0; i<AI_names_.Count; i++){
			msg[1+i*2] = (byte)i;
			msg[2+i*2] = (byte)System.Array.IndexOf(kinds, AI_names_[i]);
		}
		if (toOne){
			GetComponent<GameplayGod>().net_toOne(34, msg, true, who);
		}else{
			GetComponent<GameplayGod>().net_toAll(34, false, msg);
		}
	}
}
