using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Steamworks;

public class mainMenu_ctr : MonoBehaviour {
	public int breedsecs = 60;
	public int roundsecs = 180;
	public List<string> customNames = new List<string>();
	public List<GameObject> menu_players = new List<GameObject>();
	public int num_good_to_go;
	public int totalConnected;
	public GameObject canvas_mapbuttons;

	public Transform player_list; //the entries go under it
	public UnityEngine.UI.Text[] chosen_texts; //the picked game type (0) and map (1)
	public UnityEngine.UI.Text creatures_text; //received custom creatures
	//game type names, by packet 2's game type
	public string[] gametypes = {"Deathmatch", "Hunt", "Bad Apple", "Zombies", "Rebirth", "Unstable Earth", "TinyMan"};

	int gametype;
	int map;
	List<string> shown_creatures = new List<string>();

	GameObject net(){
		return GameObject.FindGameObjectWithTag("netManage");
	}

	public void isConnected(int player){
		totalConnected++;
		menu_players[player].GetComponent<UnityEngine.UI.Text>().color = Color.green;
	}

	//1 breed length, 2 round length
	public void change_miniSettings(int which, int value){
		if (which == 1){breedsecs = value;}
		if (which == 2){roundsecs = value;}
	}

	//the host changes the breed (1) or round (2) length: kept and sent to the others, within packet 15's one byte
	public void host_change_setting(int which, int value){
		if (!net().GetComponent<lobbyGod>().host){return;}
		value = (int)Mathf.Clamp(value, 0, 255);
		change_miniSettings(which, value);
		net().GetComponent<GameplayGod>().net_toAll(15, false, new byte[]{(byte)which, (byte)value});
	}

	//option 3 is the game type; other options are numbers
	public string getOptionName_(int option, int value, bool translate){
		string name = option == 3 ? gametypes[value] : value.ToString();
		return translate ? net().GetComponent<Linguist>().translatestring(name) : name;
	}

	public void getKicked(){
		lobbyGod lobby = net().GetComponent<lobbyGod>();
		SteamMatchmaking.LeaveLobby((CSteamID)lobby.current_lobbyID);
		lobby.inLobby = false;
		lobby.fully_connected_.Clear();
		totalConnected = 0;
		removeAllPlayers();
		net().GetComponent<Map_Control>().addChat("\n "+net().GetComponent<Linguist>().translatestring("You were kicked from the lobby."), "FF5454");
	}

	//0 adds, 1 removes a received creature
	public void customcreatures_addremove(int op, string name){
		if (op == 0){shown_creatures.Add(name);}
		else{shown_creatures.Remove(name);}
		if (creatures_text != null){creatures_text.text = string.Join("\n", shown_creatures);}
	}

	//the host withdraws a creature it shared: the others delete it (26)
	public void host_remove_creature(string name){
		if (!net().GetComponent<lobbyGod>().host){return;}
		customNames.Remove(name);
		net().GetComponent<GameplayGod>().net_toAll(26, false, net().GetComponent<GameplayGod>().SerializeObject<string>(name));
	}

	public void removeAllPlayers(){
		foreach (GameObject entry in menu_players){
			Destroy(entry);
		}
		menu_players.Clear();
	}

	//a row: the name, a "lvl" child, and the kick button's script
	public void add_player_entry(string name, int index, bool isReal){
		GameObject entry = new GameObject(name);
		entry.transform.parent = player_list;
		entry.transform.localPosition = new Vector3(0, -30*menu_players.Count, 0);
		entry.AddComponent<UnityEngine.UI.Text>().text = name;
		if (isReal){
			CSteamID who = net().GetComponent<GameplayGod>().lobby_members_[index];
			if (net().GetComponent<lobbyGod>().fully_connected_.Contains(who)){
				entry.GetComponent<UnityEngine.UI.Text>().color = Color.green;
			}
		}

		GameObject lvl = new GameObject("lvl");
		lvl.transform.parent = entry.transform;
		lvl.AddComponent<UnityEngine.UI.Text>().text = isReal ? "" : "bot";

		kick_player_scr kick = entry.AddComponent<kick_player_scr>();
		kick.myindex = index;
		kick.isReal = isReal;
		menu_players.Add(entry);
	}

	//packet 2 to all, the host included
	public void START(){
		GameplayGod god = net().GetComponent<GameplayGod>();
		int players = god.lobby_members_.Count;
		int bots = net().GetComponent<lobbyGod>().AI_names_.Count;

		byte[] msg = new byte[6+players+bots];
		msg[0] = (byte)players;
		msg[1] = (byte)map;
		msg[2] = (byte)gametype;
		msg[3] = (byte)(roundsecs/60);
		msg[4] = (byte)breedsecs;
		msg[5] = (byte)bots;

		//everyone a different spawn point, shuffled
		for (int i=0; i<players+bots; i++){
			int j = Random.Range(0, i+1);
			msg[6+i] = msg[6+j];
			msg[6+j] = (byte)i;
		}
		god.net_toAll(2, true, msg);
	}

	//the host's start button: everyone checks it is connected to as many as the host (28); all 1s START
	public void start_button(){
		if (!net().GetComponent<lobbyGod>().host){return;}
		num_good_to_go = 0;
		net().GetComponent<GameplayGod>().net_toAll(28, true, new byte[]{(byte)totalConnected});
	}

	public void mouse_click(){
		net().GetComponent<Music_Control>().play_menu_click();
	}

	//menutype 0 picks the game type, 1 the map; START sends them
	public void click_gamemode_button(int index, int menutype, string text){
		if (menutype == 0){gametype = index;}
		else{map = index;}
		chosen_texts[menutype].text = text;
	}
}
