using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Map_Control : MonoBehaviour {
	public GameObject[] playerObjects;
	public GameObject[] AI_player_objects;
	public int localPlayerNumber;
	public int[] scores;
	public int gameMode_;
	public int breedSeconds;
	public bool disableControls;
	public Vector3 last_checkpoint;
	public List<string> stats_levels;
	public GameObject[] creatureBuffer;
	public UnityEngine.UI.Text gui_gametype;
	public UnityEngine.UI.Text healthGUI_;
	public GameObject respawn_widget;
	public bool respawn_is_played;
	public GameObject perklord;
	public GameObject zombieOverlay_;
	public GameObject you_are_infected;
	public GameObject zombieParticle;
	public GameObject coinParticle;
	public GameObject breedSCROLL;
	public UnityEngine.UI.Text chatBox;
	public GameObject outro; //frame_holder
	public UnityEngine.UI.Text respawn_text; //on respawn_widget
	public GameObject playerPrefab; //shared_functions, creature_animator, player_local_hunting, powerupCTR, weaponCTR, Rigidbody
	public GameObject AI_prefab; //the same, with its simpleAI as AI_controller
	public GameObject[] spawnPoints;

	// real players come first, then the bots
	public bool is_real_player(int pid){
		// Example: with 2 player slots, pid 3 is bot 1.
		return pid < playerObjects.Length;
	}
	public int AI_id(int pid){
		return pid - playerObjects.Length;
	}
	public void addChat(string text, string hexColour){
		// hexColour comes without '#'. No line break is added between lines.
		chatBox.text += "<color=#" + hexColour + ">" + text + "</color>";
	}
	//the line a player typed goes to all, itself too (1)
	public void sendChat(string text){
		GetComponent<GameplayGod>().net_toAll(1, true, GetComponent<GameplayGod>().SerializeObject<string>(text));
	}
	public void do_outro(string level){
		outro.SetActive(true);
		outro.GetComponent<frame_holder>().Play(level);
	}

	//a remote player's move (kind 0) or jump (1); both carry the same format
	public void DeserializeTransform(byte[] data, int kind){
		// A packet about my own player is ignored, so the local body keeps its own physics.
		if (data[0] != localPlayerNumber){
			apply_transform(playerObjects[data[0]], data);
		}
	}
	public void Deserialize_AI_Transform(byte[] data, int kind){
		apply_transform(AI_player_objects[data[0]], data);
	}
	//[index, then position, rotation (euler) and velocity as 9 floats]; a jump's lift is in the velocity
	public byte[] SerializeTransform(int index, GameObject guy){
		Vector3 p = guy.transform.position, r = guy.transform.eulerAngles, v = guy.GetComponent<Rigidbody>().velocity;
		float[] f = {p.x, p.y, p.z, r.x, r.y, r.z, v.x, v.y, v.z};
		// 1 + 9 × 4 = 37 bytes. The index must fit in a byte.
		byte[] msg = new byte[37];
		msg[0] = (byte)index;
		System.Buffer.BlockCopy(f, 0, msg, 1, 36);
		return msg;
	}
	private void apply_transform(GameObject guy, byte[] data){
		// The slot is null while that player is dead or not spawned.
		if (guy == null){return;}
		float[] f = new float[9];
		System.Buffer.BlockCopy(data, 1, f, 0, 36);
		guy.transform.position = new Vector3(f[0], f[1], f[2]);
		guy.transform.eulerAngles = new Vector3(f[3], f[4], f[5]);
		guy.GetComponent<Rigidbody>().velocity = new Vector3(f[6], f[7], f[8]);
	}

	//host: the first claim of a pickup still lying there wins; it picks the item
	public void try_pickup_perk(int player, int spawn){
		try_pickup(0, player, spawn, powerupCTR.perkKinds);
	}
	public void try_pickup_weapon(int player, int spawn){
		try_pickup(1, player, spawn, lister().weaponModels.Length);
	}
	private void try_pickup(int kind, int player, int spawn, int items){
		GameObject[] lying = lister().lying;
		// The claim is dropped when the spawn is out of range, already taken, or holds the other
		// kind of pickup.
		if (spawn >= lying.Length || lying[spawn] == null || lying[spawn].tag != (kind == 0 ? "perk" : "weapon")){return;}
		//the host parses its own 7 at once, so the pickup is gone before a second claim
		GetComponent<GameplayGod>().net_toAll(7, true, new byte[]{(byte)kind, (byte)player, (byte)spawn, (byte)Random.Range(0, items)});
	}
	private perkLister lister(){
		return GameObject.FindGameObjectWithTag("perklister").GetComponent<perkLister>();
	}
	private GameObject take_pickup(int player, int spawn){
		// Destroy takes effect at the end of the frame, so the slot is nulled now to read as taken
		// at once.
		Destroy(lister().lying[spawn]);
		lister().lying[spawn] = null;
		// This is null for a dead player; callers check.
		return is_real_player(player) ? playerObjects[player] : AI_player_objects[AI_id(player)];
	}
	public void recieved_perk_wasGot(int player, int spawn, int perk){
		GameObject guy = take_pickup(player, spawn);
		if (guy == null){return;}
		guy.GetComponent<powerupCTR>().myperk_ = perk;
		if (player == localPlayerNumber){
			perklord.GetComponent<perkmaster>().perkIcon.SetActive(true);
		}
	}
	//the weapon model goes into the creature's shoulder, which holds it up
	public void recieved_weapon_wasGot(int player, int spawn, int weapon){
		GameObject guy = take_pickup(player, spawn);
		if (guy == null){return;}
		weaponCTR wep = guy.GetComponent<weaponCTR>();
		// The old model goes first, so only one is held.
		Destroy(wep.weaponModel);
		wep.myWeapon = weapon;
		Transform shoulder = guy.GetComponent<shared_functions>().mycreature.GetComponent<cubeParent>().shoulder.transform;
		wep.weaponModel = (GameObject)Instantiate(lister().weaponModels[weapon], shoulder.position, shoulder.rotation);
		wep.weaponModel.transform.parent = shoulder;
		shoulder.localRotation = Quaternion.Euler(-90.0f, 0, 0);
		wep.petrifiedShoulder = true;
		if (player == localPlayerNumber){
			perklord.GetComponent<perkmaster>().wepSplash.Play("SHOWWEP");
		}
	}
	public void on_player_death(int victim, int killer, bool headshot, bool silent, int cause){
		GameObject guy = is_real_player(victim) ? playerObjects[victim] : AI_player_objects[AI_id(victim)];
		if (guy == null){return;}

		//the creature stays for the ragdoll and the respawn, the player object goes.
		creatureBuffer[victim] = guy.GetComponent<shared_functions>().mycreature;
		guy.GetComponent<creature_animator>().active_ = false;
		if (is_real_player(victim)){
			playerObjects[victim] = null;
		}else{
			AI_player_objects[AI_id(victim)] = null;
		}
		Destroy(guy);

		// Unstable earth has no respawn window or timed respawn. The host reports only real
		// players' deaths to the plane's setup.
		if (victim == localPlayerNumber && Application.loadedLevelName != "5_UnstableEarth"){
			show_respawn_window_(GetComponent<Linguist>().translatestring("You died."));
		}
		if (GetComponent<lobbyGod>().host && Application.loadedLevelName != "5_UnstableEarth"){
			StartCoroutine(respawn_later(victim));
		}
		if (Application.loadedLevelName == "5_UnstableEarth"){
			if (GetComponent<lobbyGod>().host && is_real_player(victim)){
				GameObject.FindGameObjectWithTag("Plane").GetComponent<Network_unstableearthSetup>().player_died(victim);
			}
		}
	}
	//host: the dead come back a few seconds later, at a spawn point (12)
	private IEnumerator respawn_later(int pid){
		yield return new WaitForSeconds(5.0f);
		// The int Random.Range excludes its top, giving 0..Length-1. At least one spawn point is
		// needed.
		respawn(pid, Random.Range(0, spawnPoints.Length));
	}
	//host: a dead player or bot, whose creature waits in the buffer, back at that spawn point (12)
	public void respawn(int pid, int spawn){
		// Nothing is sent unless the creature is buffered, by a death or by
		// configure_for_nextRoom_.
		if (creatureBuffer[pid] != null){
			// The pid and the spawn go as one byte each.
			GetComponent<GameplayGod>().net_toAll(12, true, new byte[]{(byte)pid, (byte)spawn});
		}
	}
	//a new player object at that spawn point, in its slot
	public GameObject spawnPlayer(int pid, int spawn){
		playerObjects[pid] = spawn_at(playerPrefab, spawn, true);
		// Only the local player's object is marked local.
		playerObjects[pid].GetComponent<shared_functions>().localPlayer = (pid == localPlayerNumber);
		return playerObjects[pid];
	}
	public GameObject spawnAIplayer(int ai, int spawn){
		AI_player_objects[ai] = spawn_at(AI_prefab, spawn, false);
		return AI_player_objects[ai];
	}
	private GameObject spawn_at(GameObject prefab, int spawn, bool real){
		GameObject guy = (GameObject)Instantiate(prefab, spawnPoints[spawn].transform.position, spawnPoints[spawn].transform.rotation);
		guy.GetComponent<shared_functions>().REAL_PLAYER = real;
		return guy;
	}
	public void activate_AI(int ai, bool on){
		// The bot must be spawned; a null slot throws here.
		AI_player_objects[ai].GetComponent<shared_functions>().AI_controller.GetComponent<simpleAI>().enabled = on;
	}
	public void unkinemate_players(){
		foreach (GameObject guy in playerObjects){
			if (guy != null){ guy.GetComponent<Rigidbody>().isKinematic = false; }
		}
		foreach (GameObject guy in AI_player_objects){
			if (guy != null){ guy.GetComponent<Rigidbody>().isKinematic = false; }
		}
	}
	public void show_respawn_window_(string text){
		respawn_text.text = text;
		// The intro plays once. Later calls only change the text until respawn_is_played is reset.
		if (!respawn_is_played){
			respawn_widget.GetComponent<Animation>().Play("GUIrespawn_in");
			respawn_is_played = true;
		}
	}
}
