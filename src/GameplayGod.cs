/*
 * Runs the game's peer-to-peer networking over Steam and reacts to each incoming message. Each
 * frame, Update pumps Steam callbacks and drains waiting packets into parsePacket. parsePacket
 * switches on the first byte and drives the lobby, breeding, spawning, pickups, deaths, game modes
 * and chat through sibling components such as Map_Control, lobbyGod and Extra_Control. Outgoing
 * messages go through net_toOne, net_toHost and net_toAll, which prepend that same type byte.
 * Received custom creature files are written to a temp folder and tracked in five parallel lists
 * that must stay index-aligned. Between a local death and respawn, the spectator camera follows
 * the killer or, on Shift, cycles through the living players.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization; //for serialization
using System.Runtime.Serialization.Formatters.Binary; //for serialization
using System.Linq;
using System;
using System.IO; //for serialization
using Steamworks;

/// <summary>
/// Expects lobbyGod, Map_Control, Extra_Control and Linguist on the same GameObject, since every
/// lookup here is GetComponent on itself.
/// </summary>
public class GameplayGod : MonoBehaviour {
	
	/// <summary>
	/// Indexed by lobby slot: a member's position here is its player index everywhere
	/// (getPlayerIndex, localPlayerNumber), so lobby_names_ must hold the matching name at the same
	/// index.
	/// </summary>
	public List<CSteamID> lobby_members_;
	public List<string> lobby_names_;

	/// <summary>
	/// Lobby owner's ID, captured when the game-settings packet (2) arrives; net_toHost sends to it
	/// and logs an error while it is still Nil.
	/// </summary>
	public CSteamID game_host_ID;

	/// <summary>
	/// Kept in a field so the session-request registration made in Start stays referenced for the
	/// component's lifetime.
	/// </summary>
	protected Callback<P2PSessionRequest_t> Callback_newConnection = null;	
	
	public GameObject disable_creatureA;
	public GameObject disable_creatureB;
	
	/// <summary>
	/// Spawn-point choices from packet 2, one per real player and one per bot; their lengths also
	/// size the player arrays when the match map loads.
	/// </summary>
	public int[] initialSpawns;
	public int[] initial_AI_Spawns;
	public GameObject pregame_fade;

	public GameObject bloodPrefab;

	//spotter
	private GameObject spotter;
	/// <summary>
	/// Set to the killer's creature on local death and cleared on local respawn; while it is
	/// non-null, FixedUpdate steers the camera and Shift cycles targets.
	/// </summary>
	private Transform killerTransform;
	/// <summary>
	/// True right after death, so the camera stays in place and only turns toward the killer; the
	/// first Shift press clears it and the camera starts following.
	/// </summary>
	private bool static_killerTransform;
	private int index_killerTransform;

	//press shift to view.
	public GameObject press_shift_view;

	//breeding
	public bool goto_netBreed;
	/// <summary>
	/// Scene name picked from packet 2's map byte; OnLevelWasLoaded sets up the match only when
	/// this scene loads, and packet 24 loads it after breeding.
	/// </summary>
	private string map_after_breed;

	//creatures list.
	private List<string> customCreatures_name;
	/// <summary>
	/// These five lists are parallel: entry i of each describes the same received creature, and
	/// delete_customCreature_ removes the same index from all of them.
	/// </summary>
	private List<string> customCreatures_paths;
	private List<Sprite> customCreatures_sprites;
	public List<GameObject> customCreatures_buttons;
	private List<GameObject> customCreatures_objects;

	//achievements.
	private IEnumerator try_polarizer_achieve;


	/// <summary>
	/// Registers OnNewConnection last, after lobby_members_ exists, since that handler scans the
	/// member list.
	/// </summary>
	void Start () {
		//the spotter is used to find out where the killer camera should orient to, during spectating
		spotter = new GameObject();
		spotter.transform.parent = transform;
		
		lobby_names_ = new List<string>();
		lobby_members_ = new List<CSteamID>();

		customCreatures_name = new List<string>();
		customCreatures_paths = new List<string>();
		customCreatures_sprites = new List<Sprite>();
		customCreatures_buttons = new List<GameObject>();
		customCreatures_objects = new List<GameObject>();

		Callback_newConnection = Callback<P2PSessionRequest_t>.Create(new Callback<P2PSessionRequest_t>.DispatchDelegate(OnNewConnection));
	}

	//achievement: polarizer, if a player dies, they have 60 seconds to avoid theip killers rain attack. used to avoid the glitch of spamming end to teleport on gotten.
	private IEnumerator count_polarizer_survive(){
		// Reaches the achievement only if this coroutine is not stopped within 60 seconds; a local
		// death packet (11) stops it, and a new polarizer hit (13, case 1) stops and restarts the
		// count.
		yield return new WaitForSeconds(60.0f);

		SteamUserStats.SetAchievement("achieve_polarizer");
		SteamUserStats.StoreStats();

	}

	public void delete_all_customcreatures_(){
		// Walks backwards because each delete removes entry i from the lists; an unfound name is
		// skipped, and the Clear calls below empty anything left over.
		for (int i=customCreatures_name.Count - 1; i >= 0; i--){
			delete_customCreature_(customCreatures_name[i]);
		}
		
		customCreatures_name.Clear();
		customCreatures_paths.Clear();
		customCreatures_sprites.Clear();
		customCreatures_buttons.Clear();
		customCreatures_objects.Clear();
	}

	// Update is called once per frame
	void Update () {
		// Networking only runs once lobbyGod reports Steam started; before that no callbacks or
		// packets are processed.
		if (GetComponent<lobbyGod>().steam_started){
			SteamAPI.RunCallbacks(); //Steam's events (new sessions, lobby changes) before the packets
			getNetworkData();
		}

		//spectator
		if (Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift)){
			if (killerTransform != null){ //if it is not null we already know its being used cuz its set to null onRespawn
				static_killerTransform = false;
				// The index advances before the list is built, so the first press after death
				// (index reset to 0) shows alive entry 1. Example with three living players: index
				// 2 becomes 3, which wraps to 0.
				index_killerTransform++;

				// Real players come first, then bots; null slots are skipped, so the index points
				// into this compacted list, not into playerObjects.
				List<Transform> alivePlayers = new List<Transform>();

				//show the next ALIVE player in the list.
					for (int i=0; i<GetComponent<Map_Control>().playerObjects.Length; i++) {
						if (GetComponent<Map_Control>().playerObjects[i] != null){
							alivePlayers.Add(GetComponent<Map_Control>().playerObjects[i].transform);
						}
					}
					for (int i=0; i<GetComponent<Map_Control>().AI_player_objects.Length; i++) {
						if (GetComponent<Map_Control>().AI_player_objects[i] != null){
							alivePlayers.Add(GetComponent<Map_Control>().AI_player_objects[i].transform);
						}
					}

					// With nobody alive the current target is kept.
					if (alivePlayers.Count != 0){
						if (index_killerTransform >= alivePlayers.Count){
							index_killerTransform = 0;
						}
						killerTransform = alivePlayers[index_killerTransform];
					}
			}
		}

		//end spectator
	}

	/// <summary>
	/// Rotation always eases toward the spotter's look direction at fixedDeltaTime*8 per step;
	/// inside FixedUpdate, Time.deltaTime equals the fixed step, so the position lerps run at half
	/// that rate.
	/// </summary>
	void FixedUpdate(){
		// spectator camera follows the watched player
		if (killerTransform != null){
			spotter.transform.LookAt(killerTransform);
			Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, spotter.transform.rotation, Time.fixedDeltaTime*8.0f);

			if (!static_killerTransform){
				// Spotter and camera both head to a point offset by 3 units on every axis from the
				// target, so the camera sits above and beside it while LookAt keeps it aimed.
				spotter.transform.position = Vector3.Lerp(spotter.transform.position, killerTransform.transform.position + new Vector3(3.0f,3.0f,3.0f), Time.deltaTime*4);
				Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, killerTransform.transform.position + new Vector3(3.0f,3.0f,3.0f), Time.deltaTime*4);
			}
		}
	}

	/// <summary>
	/// Resolves a network player id: ids Map_Control deems real index playerObjects directly, and
	/// the rest are mapped through AI_id into AI_player_objects. The result may be null when that
	/// slot is empty.
	/// </summary>
	private GameObject get_corresponding_player(int pid){
		return GetComponent<Map_Control>().is_real_player(pid) ? GetComponent<Map_Control>().playerObjects[pid] : GetComponent<Map_Control>().AI_player_objects[GetComponent<Map_Control>().AI_id(pid)];
	}

	//P2P packet parsing.
	private void parsePacket(Byte[] packet, CSteamID steamIDRemote){

		if (packet[0] == 0){ //welcome packet sent on join

			//if we're on the connect screen.
			if (Application.loadedLevelName=="CONNECT" && !GetComponent<lobbyGod>().fully_connected_.Contains(steamIDRemote) && GetComponent<lobbyGod>().inLobby){
				// Acts only on the connect screen, while in a lobby, and once per sender; repeats
				// are ignored because the sender is recorded in fully_connected_.
				Camera.main.GetComponent<mainMenu_ctr>().isConnected(getPlayerIndex(steamIDRemote));
				GetComponent<lobbyGod>().fully_connected_.Add(steamIDRemote);

				//output chat
				string stringtowrite = "\n "+GetComponent<Linguist>().translatestring("Connected to")+" "+lobby_names_[getPlayerIndex(steamIDRemote)]+". ";
				GetComponent<Map_Control>().addChat(stringtowrite, "9CFF6E");

				//subsequent packets to send to the client
				if (GetComponent<lobbyGod>().host){

					//send to the new guy the breed length.
					byte[] msg0 = new byte[]{1,(byte)Camera.main.GetComponent<mainMenu_ctr>().breedsecs};
					// Settings travel as type 15 with a setting id and then a value cast to byte,
					// so only 0–255 survive; the client's packet 15 handler passes both bytes to
					// change_miniSettings.
					net_toOne(15, msg0, true, steamIDRemote);

					byte[] msg0_0 = new byte[]{2,(byte)Camera.main.GetComponent<mainMenu_ctr>().roundsecs};
					net_toOne(15, msg0_0, true, steamIDRemote);

					//now send the bot list over to the guy
					GetComponent<lobbyGod>().HOST_UPDATE_BOTLIST(true, steamIDRemote);

					//now send the players creature's over to the guy.
					List<string> the_names = Camera.main.GetComponent<mainMenu_ctr>().customNames;
					// Each creature file goes through send_customCreature, which also queues a
					// delivery ticket for this player.
					for (int i=0; i<the_names.Count; i++){
						send_customCreature(the_names[i], steamIDRemote);
					}

				}

			}
				
		}
		else if (packet[0] == 1){
			// The bytes after the type byte hold one serialized string; a payload of another type
			// makes the cast in DeserializeObject throw.
			string msg_string = DeserializeObject<string>(this.SubArray<Byte> (packet, 1, packet.Length-1));

			bool resolvedUser = false;
			string username = "< unresolved player >";
			int player_getter = getPlayerIndex(steamIDRemote);
			if (player_getter != -1){
				username = lobby_names_[player_getter];
				resolvedUser = true;
			}
			
			string stringtowrite = "\n" + username + ": " + msg_string;
			// Messages from the lobby owner shown on the connect screen get a distinct color; an
			// unresolved sender gets the same fallback color in both branches.
			if (SteamMatchmaking.GetLobbyOwner((CSteamID)GetComponent<lobbyGod>().current_lobbyID) == steamIDRemote && Application.loadedLevelName == "CONNECT"){
				GetComponent<Map_Control>().addChat(stringtowrite, resolvedUser ? "F7FF59" : "AAAAAA");
			}
			else{
				GetComponent<Map_Control>().addChat(stringtowrite, resolvedUser ? "FFFFFF" : "AAAAAA");
			}

		}
		else if (packet[0] == 2){ //initial packet- game settings

			//kill the old coroutine
			if (GetComponent<lobbyGod>().packet_repeater != null){
				// The packet_repeater coroutine on lobbyGod is stopped once these settings have
				// arrived.
				GetComponent<lobbyGod>().StopCoroutine(GetComponent<lobbyGod>().packet_repeater);
			}
			Debug.Log(Time.time + "========== ENDED ROUTINE");

			GetComponent<Map_Control>().stats_levels = new List<string>();
			// stats_levels gets one entry per player, read from each menu row's lvl text, then one
			// literal entry per bot, so its order matches player ids and then bot ids.
			for (int i=0;i<packet[1];i++){
				GetComponent<Map_Control>().stats_levels.Add(Camera.main.GetComponent<mainMenu_ctr>().menu_players[i].transform.Find("lvl").gameObject.GetComponent<UnityEngine.UI.Text>().text);
			}
			for (int i=0;i<packet[6];i++){

				GetComponent<Map_Control>().stats_levels.Add("bot");
			}

			//send to net
			goto_netBreed = true;
			GetComponent<lobbyGod>().enabled = false;


			// Layout: byte 1 player count, 2 map, 3 game mode, 4 round minutes, 5 breed seconds, 6
			// bot count, then player spawns from byte 7 and bot spawns right after. Example: 2
			// players and 1 bot put the player spawns at bytes 7 and 8 and the bot's at byte 9.
			initialSpawns = new int[packet[1]];
			initial_AI_Spawns = new int[packet[6]];
			GetComponent<Extra_Control>().player_creature_constituents = new List<string>[packet[1]];
			GetComponent<Extra_Control>().who_has_acknowledged = new bool[packet[1]];
			GetComponent<Extra_Control>().host_areweready = new bool[packet[1]];

			for (int i=0; i<packet[1]; i++){
				initialSpawns[i] = packet[7+i];
			}

			for (int i=0; i<packet[6]; i++){
				initial_AI_Spawns[i] = packet[7+packet[1]+i];
			}
		
			GameObject.FindGameObjectWithTag("netManage").GetComponent<lobbyGod>().dont_change_list = true;

			// Captured here so net_toHost has a target for the rest of the match.
			game_host_ID = SteamMatchmaking.GetLobbyOwner((CSteamID)GetComponent<lobbyGod>().current_lobbyID);

			//level packet[2] mapping table.
			switch (packet[2]){
				case 0: 
				map_after_breed = "0_TheHunt"; break;

				case 1:
				map_after_breed = "1_BlackHawk"; break;

				case 2:
				map_after_breed = "2_FrozenWastes"; break;

				case 3:
				map_after_breed = "3_SpaceStation"; break;

				case 4:
				map_after_breed = "4_ParkHell"; break;

				case 5:
				map_after_breed = "5_UnstableEarth"; break;

				case 6:
				map_after_breed = "7_VertMad"; break;

				default:
				map_after_breed = "unknown"; break;
			}

			// Minutes to seconds: a byte of 5 gives 300.
			pregame_fade.GetComponent<pregame_fade_scr>().gamesecs = packet[4]*60;
			GetComponent<Map_Control>().gui_gametype.text = Camera.main.GetComponent<mainMenu_ctr>().getOptionName_(3, packet[3], false);
			GetComponent<Map_Control>().gameMode_ = packet[3];

			GetComponent<Map_Control>().breedSeconds = packet[5];
			// Goes to the breeding scene first; the match map in map_after_breed is loaded later
			// by packet 24.
			GetComponent<Map_Control>().do_outro("_breed");
		}
		else if (packet[0] == 3){ //breeding is over
			// The host sends this in spawn_everyone after every type 12 spawn packet, so the local
			// player object is expected to exist when the fade starts play.
			SteamMatchmaking.LeaveLobby((CSteamID)GetComponent<lobbyGod>().current_lobbyID);
			pregame_fade.GetComponent<pregame_fade_scr>().do_play_(GetComponent<Map_Control>().playerObjects[GetComponent<Map_Control>().localPlayerNumber]);
			GetComponent<Extra_Control>().setup_gamemode_();
			GetComponent<Map_Control>().disableControls = false;
		}
		else if (packet[0] == 4){ //receive move transform of local player.
			// The second argument distinguishes the move (0) and jump (1) variants of the same
			// transform payload.
			GetComponent<Map_Control>().DeserializeTransform(this.SubArray<Byte> (packet, 1, packet.Length-1), 0);
		}
		else if (packet[0] == 5){ //receive jump transform of local player.
			GetComponent<Map_Control>().DeserializeTransform(this.SubArray<Byte> (packet, 1, packet.Length-1), 1);
		}
		else if (packet[0] == 6){ //player detected trigger of weapon or perk.
			// Byte 1 selects perk (0) or weapon (1); bytes 2 and 3 go to Map_Control unchanged,
			// and other selector values are ignored. Packets 7 and 9 use the same selector.
			if (packet[1] == 0){
				GetComponent<Map_Control>().try_pickup_perk(packet[2], packet[3]);
			}
			else if (packet[1] == 1){
				GetComponent<Map_Control>().try_pickup_weapon(packet[2], packet[3]);
			}
		}
		else if (packet[0] == 7){ //successfully pickupped a perk or weapon.
			if (packet[1] == 0){
				GetComponent<Map_Control>().recieved_perk_wasGot(packet[2], packet[3], packet[4]);
			}
			else if (packet[1] == 1){
				GetComponent<Map_Control>().recieved_weapon_wasGot(packet[2], packet[3], packet[4]);
			}
		}
		else if (packet[0] == 8){ //use perk
			// Byte 2 is the player id and byte 1 the perk to use.
			get_corresponding_player(packet[2]).GetComponent<powerupCTR>().usePerk_(packet[1]);
		}
		else if (packet[0] == 9){ //host said perk or weapon should spawn.
			if (packet[1] == 0){
				GameObject.FindGameObjectWithTag("perklister").GetComponent<perkLister>().recieved_spawn_perk(packet[2]);
			}
			else if (packet[1] == 1){
				GameObject.FindGameObjectWithTag("perklister").GetComponent<perkLister>().recieved_spawn_weapon(packet[2]);
			}
		}
		else if (packet[0] == 10){ //receive blood.
			// Blood appears at the hit creature for everyone; only a hit on the local player also
			// sets the health text from byte 2 and plays screen blood.
			GameObject blood_ = (GameObject)Instantiate(bloodPrefab);
			GameObject guy = get_corresponding_player(packet[1]);
			blood_.transform.position = guy.GetComponent<shared_functions>().mycreature.transform.position;

			if (packet[1] == GetComponent<Map_Control>().localPlayerNumber){
				GetComponent<Map_Control>().healthGUI_.text = packet[2].ToString();
				GetComponent<Map_Control>().perklord.GetComponent<perkmaster>().play_screen_blood();
			}
		}
		else if (packet[0] == 11){ //receive death.
			GameObject corpse = get_corresponding_player(packet[1]);
			// A missing player object ends handling here, before on_player_death.
			if (corpse == null) {return;}
			StartCoroutine(corpse.GetComponent<shared_functions>().mycreature.GetComponent<cubeParent>().createRagdoll());
			
			if (packet[1] == GetComponent<Map_Control>().localPlayerNumber){ //if you recieve the death packet on your own local index, set yourself to dead.
				// Dying cancels the polarizer timer, so that achievement is not awarded.
				if (try_polarizer_achieve != null){
					StopCoroutine(try_polarizer_achieve);
				}

				// Byte 2 is the killer id; spectating starts only when it is neither 69 nor 77 and
				// resolves to a player object.
				if (packet[2] != 69 && packet[2] != 77 && get_corresponding_player(packet[2]) != null){
					// The spotter starts at the current camera position, so the first lerps begin
					// from where the view already is.
					spotter.transform.position = Camera.main.transform.position;
					killerTransform = get_corresponding_player(packet[2]).GetComponent<shared_functions>().mycreature.transform;

					static_killerTransform = true;
					index_killerTransform = 0;

					//hunt or rebirth.
					if (GetComponent<Map_Control>().gameMode_ == 1 || GetComponent<Map_Control>().gameMode_ == 4){
						press_shift_view.SetActive(true);
					}
				}
			}
			
			// Byte 3 equal to 1 becomes a bool flag; byte 4 is passed through unchanged.
			GetComponent<Map_Control>().on_player_death(packet[1], packet[2], packet[3] == 1, false, packet[4]);
		}else if (packet[0] == 12){ //respawn

			//temp stuff for respawning.			
			GameObject tempcreature_ = GetComponent<Map_Control>().creatureBuffer[packet[1]];
			if (tempcreature_ == null){ Debug.Log("encountered zombie bug...");return;}

			GameObject new_guy;
			if (GetComponent<Map_Control>().is_real_player(packet[1])){
				new_guy = GetComponent<Map_Control>().spawnPlayer(packet[1], packet[2]);
			}else{
				new_guy = GetComponent<Map_Control>().spawnAIplayer(GetComponent<Map_Control>().AI_id(packet[1]), packet[2]);
				if (GetComponent<lobbyGod>().host){ //AI respawner is host.
					GetComponent<Map_Control>().activate_AI(GetComponent<Map_Control>().AI_id(packet[1]), true);
				}
			}

			// Physics is switched on for the new body except in the 5_UnstableEarth scene, where
			// packet 14 subtype 4 calls unkinemate_players instead.
			if (Application.loadedLevelName != "5_UnstableEarth"){
				new_guy.GetComponent<Rigidbody>().isKinematic = false;
			}
			tempcreature_.SetActive(true);
			// The buffered creature moves onto the new player; its buffer slot is cleared below,
			// so a second respawn packet for the same id hits the null check above and stops.
			new_guy.GetComponent<shared_functions>().mycreature = new_guy.GetComponent<creature_animator>().creature = tempcreature_;
			tempcreature_.GetComponent<cubeParent>().parentPlayer = new_guy;
			new_guy.GetComponent<creature_animator>().active_ = true;
			GetComponent<Map_Control>().creatureBuffer[packet[1]] = null;

			//resetting position to policy
			tempcreature_.transform.position = new_guy.transform.position + (tempcreature_.GetComponent<cubeParent>().height*Vector3.up);
			tempcreature_.transform.rotation = Quaternion.identity;

			new_guy.GetComponent<shared_functions>().on_all_respawn(-1);

			//if you are a real player, and we just resspawned our own guy,
			//remove the respawn screen and freeze yo self
			bool is_local_player = (packet[1] == GetComponent<Map_Control>().localPlayerNumber);
			if (is_local_player){

				if (Application.loadedLevelName != "5_UnstableEarth"){
					GetComponent<Map_Control>().respawn_widget.GetComponent<Animation>().PlayQueued("GUIrespawn_out");
					GetComponent<Map_Control>().respawn_is_played = false;
				}

				// Clearing the target ends spectating in both Update and FixedUpdate.
				killerTransform = null;
				press_shift_view.SetActive(false);
				new_guy.GetComponent<player_local_hunting>().on_local_respawn();
			}


		}else if (packet[0] == 13){ //receive shrinkwrap or polarizer(1).
			GameObject guy = get_corresponding_player(packet[1]);
			if (guy == null){return;}
			switch (packet[2]){

				case 2:
				// A player already shrunk ignores repeats. Shrinking drops any perk and weapon,
				// sets jump 3.5 and speed 2.0, and scales the creature to 0.3; packet 32 reverts
				// the speed, jump and scale.
				if (!guy.GetComponent<shared_functions>().shrinkEnabled){

					guy.GetComponent<shared_functions>().shrinkEnabled = true;
				
					if (!guy.GetComponent<shared_functions>().REAL_PLAYER){
						//FOOLISH AI
						guy.GetComponent<shared_functions>().AI_controller.GetComponent<simpleAI>().reset_mind();
					}

					guy.GetComponent<powerupCTR>().undoPerk();
					guy.GetComponent<powerupCTR>().myperk_ = -1;
					guy.GetComponent<powerupCTR>().StopAllCoroutines();

					//Speed on.
					guy.GetComponent<player_local_hunting>().set_jumpheight(3.5f);
					guy.GetComponent<player_local_hunting>().set_movespeed_(2.0f);

					//stiffen shoulder.
					guy.GetComponent<shared_functions>().mycreature.GetComponent<cubeParent>().stiffenShoulder();
					guy.GetComponent<weaponCTR>().petrifiedShoulder = false;

					//get rid of weapon.
					Destroy(guy.GetComponent<weaponCTR>().weaponModel);
					guy.GetComponent<weaponCTR>().myWeapon = -1;
					guy.GetComponent<weaponCTR>().StopAllCoroutines();

					if (guy.GetComponent<shared_functions>().localPlayer){
						guy.GetComponent<player_local_hunting>().zoom(false, true);
						GetComponent<Map_Control>().perklord.GetComponent<perkmaster>().HideLocalPerk();
						GetComponent<Map_Control>().perklord.GetComponent<perkmaster>().wepSplash.PlayQueued("HIDEWEP");
						GetComponent<Map_Control>().perklord.GetComponent<perkmaster>().update_ammo_visuals(-69,0);
						GetComponent<Map_Control>().perklord.GetComponent<perkmaster>().StopAllCoroutines();
						GetComponent<Map_Control>().perklord.GetComponent<perkmaster>().StartLocalShrink();
					}

					guy.GetComponent<shared_functions>().mycreature.transform.localScale = Vector3.one*0.3f;
					if (guy.GetComponent<shared_functions>().localPlayer){
						// The local creature is lifted by 0.3 of its height to match the new scale
						// before the camera reset.
						guy.GetComponent<shared_functions>().mycreature.transform.localPosition = (guy.GetComponent<shared_functions>().mycreature.GetComponent<cubeParent>().height*0.3f)*Vector3.up;
						guy.GetComponent<shared_functions>().resetCam(0, true, true);
					}
				}
				break;

				case 1:
				
				// For the local player, each hit restarts the 60-second survival timer from zero.
				if (guy.GetComponent<shared_functions>().localPlayer){
					if (try_polarizer_achieve != null){
						StopCoroutine(try_polarizer_achieve);
					}
					try_polarizer_achieve = count_polarizer_survive();
					StartCoroutine(try_polarizer_achieve);
				}

				guy.GetComponent<shared_functions>().polarizerEnabled = true;
				// Byte 3 records who applied the polarizer.
				guy.GetComponent<shared_functions>().polarizerKiller = packet[3];
				break;
		
			}

		}else if (packet[0] == 14){ //packets for special unstable earth gamemode.
			switch (packet[1]){
				case 1: //drop tiles.
				// The coroutine is started on the floor controller, so it runs on that behaviour
				// rather than on this one.
				GameObject.FindGameObjectWithTag("Plane").GetComponent<FloorController2>().StartCoroutine(GameObject.FindGameObjectWithTag("Plane").GetComponent<FloorController2>().dropTiles(packet[2], packet[3]));
				break;

				case 2: //init floor control.
				GameObject.FindGameObjectWithTag("Plane").GetComponent<FloorController2>()._buildFloor_Do();
				break;

				case 3: //init all the coins.
				// Byte 2 is the coin count and byte 3 the first coin index, then three bytes per
				// coin for x, y and z from byte 4. Example: coin i=1 reads bytes 7, 8 and 9 and
				// gets index byte3+1. Coordinates are whole numbers from 0 to 255.
				for (int i=0; i<packet[2]; i++){
					GameObject myCoin = Instantiate(GameObject.FindGameObjectWithTag("Plane").GetComponent<FloorController2>().coinType, new Vector3(packet[4+(i*3)], packet[5+(i*3)], packet[6+(i*3)]), Quaternion.identity) as GameObject;
					myCoin.GetComponent<coinInstance_unstable>().coinIndex = packet[3] + i;
					}
				break;

				case 4: //new round, host is respawning all players.
				// Resets the alive count to the number of player slots, re-enables physics and
				// starts the round's events from byte 2.
				GameObject.FindGameObjectWithTag("Plane").GetComponent<Network_unstableearthSetup>().reset_playersAlive(GetComponent<Map_Control>().playerObjects.Length);
				GetComponent<Map_Control>().unkinemate_players();
				GameObject.FindGameObjectWithTag("Plane").GetComponent<new_unstable_EVENTS>().startEvents(packet[2]);
				break;

				case 5: //any client has picked up a coin.
				GameObject[] getted_coinzzz = GameObject.FindGameObjectsWithTag("Coin_");

				//delete the coin
				foreach(GameObject coin in getted_coinzzz){
					// Matches by coinIndex. The receiver destroys its copy, then broadcasts
					// subtype 6 with the same coin and player to everyone, itself included; here
					// the coin is already gone, so subtype 6 only adds the score.
					if (coin.GetComponent<coinInstance_unstable>().coinIndex == packet[2]){
						Destroy(coin);

						byte[] packet_id = new byte[]{6, packet[2], packet[3]};
						net_toAll(14, true, packet_id);
						break;
					}
				}

				break;

				case 6: //a players pickups up a coin
				// Byte 3 is the scoring player and byte 2 the coin index.
				GetComponent<Map_Control>().scores[packet[3]]++;
				pregame_fade.GetComponent<pregame_fade_scr>().updateScores(GetComponent<Map_Control>().scores);

				GameObject[] coinies = GameObject.FindGameObjectsWithTag("Coin_");

				//delete the coin
				foreach(GameObject coin in coinies){
					if (coin.GetComponent<coinInstance_unstable>().coinIndex == packet[2]){
						GameObject part = (GameObject)Instantiate(GetComponent<Map_Control>().coinParticle);
						part.transform.position = coin.transform.position;
					
						Destroy(coin);
						break;
					}
				}
				break;

				case 8: //score overwrite
				GetComponent<Map_Control>().scores[packet[2]] = packet[3];
				pregame_fade.GetComponent<pregame_fade_scr>().updateScores(GetComponent<Map_Control>().scores);
				break;

				case 9: //a diver reached a checkpoint
				// A checkpoint is worth 10 points.
				GetComponent<Map_Control>().scores[packet[2]] += 10;
				pregame_fade.GetComponent<pregame_fade_scr>().updateScores(GetComponent<Map_Control>().scores);
				break;
			}
		}else if (packet[0] == 15){ //update a game setting from the host
			if (Application.loadedLevelName=="CONNECT"){
				Camera.main.GetComponent<mainMenu_ctr>().change_miniSettings(packet[1], packet[2]);
			}
		}else if (packet[0] == 16){ //kicked by the host
			if (Application.loadedLevelName=="CONNECT"){
				Camera.main.GetComponent<mainMenu_ctr>().getKicked();
			}
		}else if (packet[0] == 17){ //cause of death was something special in unstable earth.

			// Default text used when byte 1 is not one of the handled outcomes.
			string opinion = GetComponent<Linguist>().translatestring("Round Over.");

			string username;
			// Byte 2 names the player or bot shown in the message; it is looked up even for
			// outcomes that do not use it.
			if (GetComponent<Map_Control>().is_real_player(packet[2])){
				username = lobby_names_[packet[2]];
			}
			else{
				username = GetComponent<lobbyGod>().AI_names_[GetComponent<Map_Control>().AI_id(packet[2])];
			}
			switch (packet[1]){
				case 1:
				opinion = GetComponent<Linguist>().translatestring("Innocents Win.");
				break;
				case 2:
				opinion = GetComponent<Linguist>().translatestring("BAD APPLE Won.")+" ("+ username +")";
				break;
				case 3:
				opinion = username + " " + GetComponent<Linguist>().translatestring("wins.");
				break;
				case 4:
				opinion = GetComponent<Linguist>().translatestring("Humans Defeated.");
				break;
				case 5:
				opinion = username + " " + GetComponent<Linguist>().translatestring("killed the TinyMan.");
				break;
			}

			GetComponent<Map_Control>().show_respawn_window_(opinion);

		}else if (packet[0] == 18){

			//zombiesss
			bool is_local_player = (packet[1] == GetComponent<Map_Control>().localPlayerNumber);
			// Infection sets health to 40 and move speed to 9.5; only the local player also gets
			// the overlay, the message and jump height 10.
			GameObject guy = get_corresponding_player(packet[1]);
			GameObject infection = (GameObject)Instantiate(GetComponent<Map_Control>().zombieParticle);

			if (guy != null){

				infection.transform.position = guy.GetComponent<shared_functions>().mycreature.transform.position;
				infection.transform.parent = guy.transform;

				guy.GetComponent<shared_functions>().isZombie = true;
				guy.GetComponent<shared_functions>().HEALTH_ = 40;
				guy.GetComponent<player_local_hunting>().set_movespeed_(9.5f);

				if (is_local_player){
					GetComponent<Map_Control>().healthGUI_.text = "40";
					GetComponent<Map_Control>().zombieOverlay_.SetActive(true);
					GetComponent<Map_Control>().you_are_infected.SetActive(true);
					GetComponent<Map_Control>().you_are_infected.GetComponent<UnityEngine.UI.Text>().text = GetComponent<Linguist>().translatestring("You are Infected.");
					guy.GetComponent<player_local_hunting>().set_jumpheight(10.0f);
				}
			}			

		}else if (packet[0] == 19){
			GetComponent<Map_Control>().you_are_infected.SetActive(true);

			if (packet[1] == 0){ //hunter
				GetComponent<Map_Control>().you_are_infected.GetComponent<UnityEngine.UI.Text>().text = GetComponent<Linguist>().translatestring("You are the EVIL one.");
			}
			else{ //not hunter
				GetComponent<Map_Control>().you_are_infected.GetComponent<UnityEngine.UI.Text>().text = GetComponent<Linguist>().translatestring("You are Innocent.");
			}
		}else if (packet[0] == 20){ //adjust scores accordingly.
			for (int i = 0; i < GetComponent<Map_Control>().playerObjects.Length; i++) {
				// Byte i+1 carries player i's change plus 10, so a byte can express losses: 13
				// adds 3, 7 subtracts 3 and 10 leaves the score alone. The packet needs one byte
				// per entry in playerObjects.
				GetComponent<Map_Control>().scores[i]+=packet[i+1]-10;
			}
			pregame_fade.GetComponent<pregame_fade_scr>().updateScores(GetComponent<Map_Control>().scores);
	
		}else if (packet[0] == 21){ //client got a creature.
			
			string msg_string = DeserializeObject<string>(this.SubArray<Byte> (packet, 1, packet.Length-1));
			// The sender's lobby index tells Extra_Control whose creature this is.
			GetComponent<Extra_Control>().got_someones_creature(msg_string, getPlayerIndex(steamIDRemote));

		}else if (packet[0] == 22){ //host confirms receiving of creature reciept. (send back)
		
			GetComponent<Extra_Control>().someone_acknowledged_me(getPlayerIndex(steamIDRemote));
		}
		else if (packet[0] == 23){ //host confirms receiving of asking who is missing creatures
		
			GetComponent<Extra_Control>().are_all_the_creatures_ready(getPlayerIndex(steamIDRemote));
		}
		else if (packet[0] == 24){ //end breeding and start the game
			GameObject.FindGameObjectWithTag("GameController").GetComponent<breedManager>().configure_for_nextRoom_();
			GetComponent<Map_Control>().do_outro(map_after_breed);
		}else if (packet[0] == 25){ //retrieve player creature.
			// Counterpart of send_customCreature: the payload is the name and contents written by
			// SerializeCreature.
			DeserializeCreature(this.SubArray<Byte> (packet, 1, packet.Length-1));

		}else if (packet[0] == 26){ //delete player creature.
			string creature_name = DeserializeObject<string>(this.SubArray<Byte> (packet, 1, packet.Length-1));

			//delete the creature objects here.
			Camera.main.GetComponent<mainMenu_ctr>().customcreatures_addremove(1, creature_name);
			// Removes the entry from the menu first, then the file, objects and list entries; an
			// unknown name makes delete_customCreature_ do nothing.
			delete_customCreature_(creature_name);

		}else if (packet[0] == 27){
			string creature_name = DeserializeObject<string>(this.SubArray<Byte> (packet, 1, packet.Length-1));
			// The sender ID is narrowed to uint the same way send_customCreature recorded the
			// ticket, so the two compare equal.
			GetComponent<Extra_Control>().tickets_recieve_ack((uint)(ulong)steamIDRemote, creature_name);

		}else if (packet[0] == 28){
			byte[] msg1 = new byte[1];
			// Replies to the lobby owner with 1 when totalConnected is at least the count in byte
			// 1, or else with 0 plus a local warning.
			if (Camera.main.GetComponent<mainMenu_ctr>().totalConnected == packet[1] || Camera.main.GetComponent<mainMenu_ctr>().totalConnected > packet[1]){ //yep our version matches
				msg1[0] = 1;
			}
			else{ //too bad...
				msg1[0] = 0;

				string stringtowrite = "\nCAN'T START GAME! You aren't connected to everyone. Try rejoining";
				GetComponent<Map_Control>().addChat(stringtowrite, "FF5454");
			}
			net_toOne(29, msg1, true, SteamMatchmaking.GetLobbyOwner((CSteamID)GetComponent<lobbyGod>().current_lobbyID));
		}else if (packet[0] == 29){ //completely connected response packet. only for host.
			if (packet[1] == 1){
				// Host side: counts positive replies and calls START once they equal the lobby
				// size. Example: with four members, the fourth reply of 1 starts the game.
				Camera.main.GetComponent<mainMenu_ctr>().num_good_to_go++;

				if (Camera.main.GetComponent<mainMenu_ctr>().num_good_to_go == lobby_members_.Count){
					Camera.main.GetComponent<mainMenu_ctr>().START();
				}
			}
			else{ //i cant start yet.
				// A 0 reply names that member in the host's chat.
				string stringtowrite = "\n ... Cant start game! -- "+lobby_names_[getPlayerIndex(steamIDRemote)]+" has not fully connected yet.";
				GetComponent<Map_Control>().addChat(stringtowrite, "FF5454");
			}

		}else if (packet[0] == 30){ //end game packet, add on to exp and update leveling.
			pregame_fade.GetComponent<pregame_fade_scr>().game_over();
			pregame_fade.GetComponent<pregame_fade_scr>().increaseEXP();

		}else if (packet[0] == 31){ //achievement 1: on haunt, you rain on yoself.
			if (packet[1] == 1){
				SteamUserStats.SetAchievement("achieve_firecrack");
				SteamUserStats.StoreStats();
			}
		}else if (packet[0] == 32){ //receive unshrink(2).
			GameObject guy = get_corresponding_player(packet[1]);
			if (guy == null){return;}
			guy.GetComponent<shared_functions>().shrinkEnabled = false;

			guy.GetComponent<player_local_hunting>().reset_speed_and_jump_();
			guy.GetComponent<shared_functions>().mycreature.transform.localScale = Vector3.one;

			if (guy.GetComponent<shared_functions>().localPlayer){
				guy.GetComponent<shared_functions>().mycreature.transform.localPosition = guy.GetComponent<shared_functions>().mycreature.GetComponent<cubeParent>().height*Vector3.up;
				guy.GetComponent<shared_functions>().resetCam(0, true, true);
			}
		}else if (packet[0] == 33){//transform update for AI guy.
			GetComponent<Map_Control>().Deserialize_AI_Transform(this.SubArray<Byte> (packet, 1, packet.Length-1), 0);

		}else if (packet[0] == 34){ //receive botlist from host.
			GameObject.FindGameObjectWithTag("netManage").GetComponent<lobbyGod>().clearbotlist();
			// Byte 1 is the bot count, then two bytes per bot from byte 2, and addBot takes the
			// second byte of each pair first. Example: bot 1 uses bytes 4 and 5, passed as (byte
			// 5, byte 4).
			for (int i=0; i<packet[1]; i++){ //num bots
				Camera.main.GetComponent<botSelectionControl>().addBot(packet[i*2+3], packet[i*2+2]);
			}
			// On the connect screen the player rows are cleared and rebuilt after the bot list
			// changes.
			if (Application.loadedLevelName=="CONNECT"){
				Camera.main.GetComponent<mainMenu_ctr>().removeAllPlayers();
				GameObject.FindGameObjectWithTag("netManage").GetComponent<lobbyGod>().rebuildPlayers(false);
			}
		}else{ //default
			Debug.Log("BAD PACKET");
		}
	}

	//one of the host's creature files to a player (25), with a ticket until they have it (27)
	public void send_customCreature(string filename, CSteamID steamIDRemote){
		// Reads the whole file as text from StreamingAssets/_CustomCreatures/<name>.tbxx; a
		// missing file throws before anything is sent.
		StreamReader inp_stm = new StreamReader(Application.dataPath+"/StreamingAssets/_CustomCreatures/"+filename+".tbxx");

		string the_file = inp_stm.ReadToEnd();
		inp_stm.Close();
		byte[] msg1 = SerializeCreature(filename, the_file);
		net_toOne(25, msg1, true, steamIDRemote);

		// Three ticket lists share one index per delivery: user ID narrowed to uint, file name and
		// player name. The remote must be a lobby member so its name can be looked up.
		GetComponent<Extra_Control>().ticket_theuser_.Add((uint)(ulong)steamIDRemote);
		GetComponent<Extra_Control>().ticket_thefile_.Add(filename);
		GetComponent<Extra_Control>().ticket_playername_.Add(lobby_names_[getPlayerIndex(steamIDRemote)]);
	}

	//the map that packet 2 named has loaded: a slot for each player and bot, mine at my lobby index;
	//the host then spawns everyone at their initial spawns (12) and ends breeding (3)
	void OnLevelWasLoaded(int level){
		// Ignores every scene except the match map chosen by packet 2.
		if (Application.loadedLevelName != map_after_breed){return;}
		// Slots are sized from the spawn lists, and the local index is this user's position in
		// lobby_members_.
		GetComponent<Map_Control>().playerObjects = new GameObject[initialSpawns.Length];
		GetComponent<Map_Control>().AI_player_objects = new GameObject[initial_AI_Spawns.Length];
		GetComponent<Map_Control>().localPlayerNumber = getPlayerIndex(SteamUser.GetSteamID());
		GetComponent<Map_Control>().spawnPoints = GameObject.FindGameObjectsWithTag("Respawn");
		if (GetComponent<lobbyGod>().host){
			// Only the host drives the initial spawning.
			StartCoroutine(spawn_everyone());
		}
	}

	private IEnumerator spawn_everyone(){
		yield return new WaitForSeconds(1.0f); //the others load the map a moment after us
		// Each player id gets a type 12 packet with its spawn point, and bots continue numbering
		// after the players. Example: 3 players and 2 bots give the bots ids 3 and 4. With toSelf
		// true, the host handles its own copy through parsePacket.
		for (int i=0; i<initialSpawns.Length; i++){
			net_toAll(12, true, new byte[]{(byte)i, (byte)initialSpawns[i]});
		}
		for (int i=0; i<initial_AI_Spawns.Length; i++){
			net_toAll(12, true, new byte[]{(byte)(initialSpawns.Length+i), (byte)initial_AI_Spawns[i]});
		}
		// Sent last, so packet 3 follows all the spawn packets.
		net_toAll(3, true, new byte[0]);
	}

	//get packets of data.
	private void getNetworkData(){
		uint msgSize;
		// Drains every waiting packet in one frame; each gets a buffer of the reported size, and a
		// failed read is skipped.
		while (SteamNetworking.IsP2PPacketAvailable(out msgSize)){ //loop while Steam has a packet for us.
			byte[] packetData = new byte[msgSize];
			uint bytesRead = 0;
			CSteamID steamIDRemote;

			if (SteamNetworking.ReadP2PPacket(packetData, msgSize, out bytesRead, out steamIDRemote)){
				parsePacket(packetData, steamIDRemote); //parse the packet and know what to do with it.
			}
		}
	}


	//send message to host
	public void net_toHost(int TYPE, byte[] msg, bool reliable){
		if (game_host_ID == CSteamID.Nil){ Debug.Log("ERROR");}
		net_toOne(TYPE, msg, reliable, game_host_ID);
	}

	//send message to one guy.
	public void net_toOne(int TYPE, byte[] msg, bool reliable, CSteamID unicast_ID){
		// Prepends the type byte: type 15 with {1, 30} goes out as {15, 1, 30}. TYPE is cast to
		// byte, so only 0–255 stay distinct.
		byte[] final_ = new byte[msg.Length+1]; 
		msg.CopyTo(final_,1); 
		final_[0] = (byte)TYPE;
		SteamNetworking.SendP2PPacket(
			unicast_ID, 
			final_, 
			(uint)final_.Length, 
			reliable ? EP2PSend.k_EP2PSendReliable : EP2PSend.k_EP2PSendUnreliable, 0);
	}

	//send message to all, toSelf false to skip self!
	public void net_toAll(int TYPE, bool toSelf, byte[] msg){
		// Always sends reliably on channel 0 and builds a fresh buffer for each member.
		for (int i=0; i<lobby_members_.Count; i++){
			if (lobby_members_[i] == SteamUser.GetSteamID() && !toSelf && lobby_members_[i] != CSteamID.Nil){ //exclude ourselves.
				continue;
			}
			byte[] final_ = new byte[msg.Length+1]; 
			msg.CopyTo(final_,1); 
			final_[0] = (byte)TYPE;

			if (GetComponent<lobbyGod>().host && lobby_members_[i] == SteamUser.GetSteamID()){ //no transmission from self to only self hosts. do parse packet instead
				parsePacket(final_, SteamUser.GetSteamID()); //the host sending to itself parses the packet directly.
			}
			else{ //other packets send normally
				SteamNetworking.SendP2PPacket(
					lobby_members_[i], 
					final_, 
					(uint)final_.Length, 
					EP2PSend.k_EP2PSendReliable, 0);
			}
		}
	}


	//P2P: someone is calling us.
	private void OnNewConnection(P2PSessionRequest_t result){
		// Requests from anyone not in lobby_members_ are left unanswered.
		foreach (CSteamID member_ in lobby_members_){
			if (member_ == result.m_steamIDRemote){ //accept their request (the host calls us first)
				SteamNetworking.AcceptP2PSessionWithUser(result.m_steamIDRemote);
				return;
			}		
		}
	}

	//get player index from steamid
	public int getPlayerIndex(CSteamID input){
		for (int i=0; i<lobby_members_.Count; i++){
			if (lobby_members_[i]==input){
				return (i);
			}
		}
		// -1 means the ID is not in the lobby; callers that index lobby_names_ with the result
		// need a member.
		return (-1);
	}


	//creature user made serializer/deserializer
	public byte[] SerializeCreature(string filename, string the_file){
		// Writes the name and then the contents as two back-to-back strings, which
		// DeserializeCreature reads in that order; ToArray returns the whole buffer whatever
		// Position is.
		BinaryFormatter bf = new BinaryFormatter();
		
		MemoryStream ms = new MemoryStream();
		bf.Serialize(ms, filename); 
		bf.Serialize(ms, the_file); 
			
		ms.Position = 0;
		return ms.ToArray();
	}

	public void DeserializeCreature(byte[] dataStream){
		MemoryStream memStream = new MemoryStream(dataStream);
		memStream.Position = 0;

		// The restricted formatter rebuilds only plain types, and anything else throws
		// SerializationException.
		BinaryFormatter bf = CreateRestrictedFormatter();
		string filename = (string)bf.Deserialize(memStream);

		string temp_folder = Application.dataPath+"/StreamingAssets/temp/";
		string temp_path = temp_folder+filename+".tbxx";
		// A name that resolves outside the temp folder, such as one climbing up with "..", is
		// dropped before any file is written.
		if (!IsInsideFolder(temp_folder, temp_path)){
			Debug.Log("BAD PACKET");
			return;
		}
		Directory.CreateDirectory(temp_folder);
		
		StreamWriter writer = File.CreateText(temp_path);
		// WriteLine appends a line break after the received contents.
		writer.WriteLine((string)bf.Deserialize(memStream)); //contents
		writer.Close();

		// Loads the written file as a creature; registration waits in DeserializeCreature_p2.
		GameObject new_creature = GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>().loadCreature(temp_path, false);

		StartCoroutine(DeserializeCreature_p2(new_creature, temp_path, filename));
	}

	private static bool IsInsideFolder(string folder, string path){
		// The root gets exactly one trailing separator, so a sibling folder that only shares the
		// prefix, like temp2, does not match. Example: .../temp/../x.tbxx normalizes to .../x.tbxx
		// and fails, while .../temp/x.tbxx passes. The comparison is ordinal, so case counts.
		string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
	}

	private IEnumerator DeserializeCreature_p2(GameObject new_creature, string creature_path, string filename){
		// A short delay before the screenshot of the freshly loaded creature.
		yield return new WaitForSeconds(0.1f);

		// The object is named after its file path.
		new_creature.name = creature_path;
		
		Texture2D tex = GameObject.FindGameObjectWithTag("jesus").GetComponent<morpher>().snap_screenshot(new_creature);
		Sprite snapshot = Sprite.Create(tex, new Rect(0.0f,0.0f, tex.width, tex.height), new Vector2(0.5f,0.5f));
		
		GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>().creatureParents.Add(new_creature);
		GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>().creatureNames.Add(filename);
		new_creature.transform.parent = GameObject.FindGameObjectWithTag("jesus").transform;
		new_creature.SetActive(false);			
				
		//add the creature sprite to the list of sprites and shit, top.
		GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>().creatureSprites.Add(snapshot);
		// The button index is creatureParents.Count-1, the creature just added.
		GameObject new_button = GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>().addButton(
			GetComponent<Map_Control>().breedSCROLL.transform, 
			GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>().creatureParents.Count-1, snapshot, filename, new_creature
		);

		//add to lists.
		Camera.main.GetComponent<mainMenu_ctr>().customcreatures_addremove(0, filename);
		// The five lists grow together here, and delete_customCreature_ relies on this shared
		// index.
		customCreatures_name.Add(filename);
		customCreatures_paths.Add(creature_path);
		customCreatures_sprites.Add(snapshot);
		customCreatures_objects.Add(new_creature);
		customCreatures_buttons.Add(new_button);

		new_button.name = "custom";
		new_button.GetComponent<bubbleMouseover>().isCustom = true;
		new_button.GetComponent<bubbleMouseover>().die = false;

		//send off a ticket to the server that i have this shit, then when people want it, they'll be added onto the queue.
		byte[] msg1 = SerializeObject<string>(filename);
		net_toOne(27, msg1, true, SteamMatchmaking.GetLobbyOwner((CSteamID)GetComponent<lobbyGod>().current_lobbyID));
	}

	public void delete_customCreature_(string the_name){
		int index = customCreatures_name.IndexOf(the_name);
		
		if (index == -1){return;}
		
		// Deletes the temp file first, then removes the entries from the saverLoader lists by
		// value, destroys the object, button and sprite, and finally drops the index from each of
		// the five lists.
		File.Delete(customCreatures_paths[index]);

		GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>().creatureNames.Remove(the_name);
		GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>().creatureParents.Remove(customCreatures_objects[index]);
		GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>().buttons_.Remove(customCreatures_buttons[index]);
		GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>().creatureSprites.Remove(customCreatures_sprites[index]);

		Debug.Log(Time.time +" deleted " + the_name);

		Destroy(customCreatures_objects[index]);
		Destroy(customCreatures_buttons[index]);
		Destroy(customCreatures_sprites[index]);

		//remove from all my custom lists
		customCreatures_objects.RemoveAt(index); 
		customCreatures_name.RemoveAt(index);
		customCreatures_sprites.RemoveAt(index);
		customCreatures_buttons.RemoveAt(index);
		customCreatures_paths.RemoveAt(index);
	}

	public T[] SubArray<T>(T[] data, int index, int length) {
	    // Called with index 1 and length Length-1 to strip the type byte; Array.Copy throws when
	    // the range runs past the array.
	    T[] result = new T[length];
	    Array.Copy(data, index, result, 0, length);
	    return result;
	}

	//generalized serializer/deserializer
	public byte[] SerializeObject<_T>(_T objectToSerialize) {

	    BinaryFormatter bf = new BinaryFormatter();
	    MemoryStream ms = new MemoryStream();
	
	    bf.Serialize(ms, objectToSerialize); 
	    // ToArray returns the whole stream regardless of Position.
	    ms.Position = 0; //start from the beginning.

	    return ms.ToArray();
	}

	/// <summary>
	/// Only types accepted by RestrictedTypeBinder can come back, and the cast throws if the
	/// payload is of another type.
	/// </summary>
	public static _T DeserializeObject<_T>(byte[] dataStream){

	    MemoryStream memStream = new MemoryStream(dataStream);
	    memStream.Position = 0; //start from the beginning.
	    BinaryFormatter bf = CreateRestrictedFormatter();
		
	    return (_T)bf.Deserialize(memStream);
	}

	//packets come from other players, so only plain data types may be rebuilt from them.
	private static BinaryFormatter CreateRestrictedFormatter(){
		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new RestrictedTypeBinder();
		return bf;
	}

	/// <summary>
	/// BindToType runs for each type named in the stream, so rejecting one aborts the whole
	/// Deserialize call.
	/// </summary>
	private sealed class RestrictedTypeBinder : SerializationBinder {
		public override Type BindToType(string assemblyName, string typeName){
			// Passing false makes GetType return null instead of throwing when the name cannot be
			// resolved, so unknown names reach the exception below.
			Type found = Type.GetType(typeName + ", " + assemblyName, false);
			if (found != null && IsAllowed(found)){
				return found;
			}
			throw new SerializationException("Type not allowed in packet: " + typeName);
		}

		/// <summary>
		/// Arrays are judged by their element type, and generics only as List or Dictionary with
		/// allowed arguments; anything else must be primitive, string, an enum or declared in this
		/// game's assembly. Example: List&lt;string&gt; and string[][] pass, while
		/// HashSet&lt;int&gt; fails.
		/// </summary>
		private static bool IsAllowed(Type type){
			if (type.IsArray){
				return IsAllowed(type.GetElementType());
			}
			if (type.IsGenericType){
				Type definition = type.GetGenericTypeDefinition();
				if (definition != typeof(List<>) && definition != typeof(Dictionary<,>)){
					return false;
				}
				foreach (Type argument in type.GetGenericArguments()){
					if (!IsAllowed(argument)){
						return false;
					}
				}
				return true;
			}
			return type.IsPrimitive || type == typeof(string) || type.IsEnum || type.Assembly == typeof(GameplayGod).Assembly;
		}
	}
}
