// The start: plays a game as it starts. This machine is the host (Alice); Bob's machine is played through raw packets.
// It does the engine's part (each level's objects as it loads: the lobby's CONNECT screen, _breed, 5_UnstableEarth) and
// Bob's replies; from the host's start on, the project runs: breeding, the creature handshake, the map, the players
// spawned by the project, drops, coins, falls, the rebuild and the next round. It prints what Bob's machine receives,
// the chat and the scores.
using System;
using System.Collections.Generic;
using System.IO;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class Program {
	public static readonly CSteamID alice = (CSteamID)76561190000000001UL, bob = (CSteamID)76561190000000002UL, carl = (CSteamID)76561190000000003UL;
	public static readonly CSteamID lobbyId = (CSteamID)4000UL;
	public static readonly Dictionary<CSteamID, string> names = new Dictionary<CSteamID, string> { { alice, "Alice" }, { bob, "Bob" }, { carl, "Carl" } };
	static readonly Dictionary<Host.Machine, CSteamID> users = new Dictionary<Host.Machine, CSteamID>();
	static readonly Dictionary<int, string> packets = new Dictionary<int, string> { { 1, "a chat line" }, { 2, "the game settings: the game starts" }, { 3, "breeding is over" },
		{ 15, "a setting" }, { 21, "Alice's creature" }, { 22, "Alice has his creature" }, { 24, "breeding ends" }, { 28, "the ready check" }, { 34, "the bot list" } };
	// the creature a player breeds, one cube a line (saverLoader's format); the host's is bigger
	public static string Bred(bool host) { return "-1 0 0 0 1 " + (host ? 2 : 1) + " 1 0.2 0.6 0.2\n0 0 0.8 0 0.6 0.6 0.6 0.9 0.8 0.1\n"; }

	static void Main() {
		Host.Reset();
		SteamHost.Reset();
		SteamHost.SetCurrentUser(bob, "Bob");
		Host.Machine a = Machine(alice, true);
		SteamHost.CreateLobby(lobbyId, alice);
		Play(0.5f, a);
		SteamHost.JoinLobby(lobbyId, bob);
		Play(1f, a);
		Bob(0); // Bob's welcome
		Play(0.5f, a);
		Camera.main.GetComponent<mainMenu_ctr>().click_gamemode_button(5, 0, "Unstable Earth");
		Camera.main.GetComponent<mainMenu_ctr>().click_gamemode_button(5, 1, "Unstable Earth");
		Camera.main.GetComponent<botSelectionControl>().host_add_bot(1); // Alice adds a bot
		Camera.main.GetComponent<mainMenu_ctr>().host_change_setting(1, 3); // three seconds of breeding
		Net().GetComponent<Map_Control>().sendChat("ready?");
		Camera.main.GetComponent<mainMenu_ctr>().start_button();
		Bob(29, 1); // Bob is connected to everyone
		bool fell = false;
		for (int frame = 0; frame < 6000; frame++) {
			Play(0.02f, a);
			foreach (byte[] p in BobsInbox()) {
				if (p[0] == 21) { Bob(22); Bob(21, Net().GetComponent<GameplayGod>().SerializeObject(Bred(false))); Bob(23); }
				if (p[0] == 14 && p[1] == 3 && p[2] > 1) Bob(14, 5, (byte)(p[3] + 1), 1); // Bob touches the second coin
				if (p[0] == 14 && p[1] == 3 && Net().GetComponent<Map_Control>().playerObjects[0] is GameObject alice && alice != null) // Alice's creature touches the first coin
					Host.Trigger(Array.Find(GameObject.FindGameObjectsWithTag("Coin_"), c => c.GetComponent<coinInstance_unstable>().coinIndex == p[3]), Touch(alice));
			}
			Map_Control map = Net().GetComponent<Map_Control>();
			if (Application.loadedLevelName == "5_UnstableEarth" && map.playerObjects[1] != null) {
				GameObject me = map.playerObjects[0];
				Host.SetAxis("Vertical", me != null && me.GetComponent<Rigidbody>().isKinematic == false ? 1f : 0f); // Alice walks off the floor
				if (!fell && Time.time > 22f) { // Bob steps off the edge
					fell = true;
					byte[] step = new byte[37];
					step[0] = 1;
					Buffer.BlockCopy(new[] { -3f, -9f, 0f }, 0, step, 1, 12);
					Bob(4, step);
				}
				if (map.playerObjects[1].transform.position.y < -20f) Bob(11, 1, 69, 0, 0); // Bob's machine sees him fall
			}
		}
		Console.WriteLine(Net().GetComponent<Map_Control>().chatBox.text.Replace("\n", " "));
		Console.WriteLine("scoreboard: " + Net().GetComponent<GameplayGod>().pregame_fade.GetComponent<pregame_fade_scr>().scoreboard.text.Replace("\n", "  "));
	}

	// Bob's machine sends a packet to Alice
	static void Bob(int type, params byte[] msg) {
		SteamHost.SetCurrentUser(bob, "Bob");
		byte[] p = new byte[msg.Length + 1];
		p[0] = (byte)type;
		msg.CopyTo(p, 1);
		SteamNetworking.SendP2PPacket(alice, p, (uint)p.Length, EP2PSend.k_EP2PSendReliable, 0);
		SteamHost.SetCurrentUser(alice, "Alice");
	}

	// what Bob's machine receives from the host, read as Bob and printed
	static List<byte[]> BobsInbox() {
		SteamHost.SetCurrentUser(bob, "Bob");
		List<byte[]> got = new List<byte[]>();
		uint size;
		CSteamID from;
		while (SteamNetworking.IsP2PPacketAvailable(out size)) {
			byte[] p = new byte[size];
			SteamNetworking.ReadP2PPacket(p, size, out size, out from);
			got.Add(p);
			string what = packets.ContainsKey(p[0]) ? packets[p[0]] : "packet " + p[0];
			if (p[0] == 14) {
				switch (p[1]) {
					case 1: what = "tiles " + p[2] + " and " + p[3] + " drop"; break;
					case 2: what = "floor rebuilds"; break;
					case 3: what = p[2] + " coins spawn, first index " + p[3]; break;
					case 4: what = "stage " + p[2] + " starts"; break;
					case 6: what = "coin " + p[2] + " picked up by player " + p[3]; break;
				}
			} else if (p[0] == 11) what = "player " + p[1] + " died";
			else if (p[0] == 12) what = "player " + p[1] + " spawns at " + p[2];
			if (p[0] != 0 && p[0] != 4 && p[0] != 33) Console.WriteLine("t=" + Time.time.ToString("0.0") + "s Bob receives: " + what);
		}
		SteamHost.SetCurrentUser(alice, "Alice");
		return got;
	}

	// a machine of `me`, in the lobby's CONNECT screen; its levels are built as they load
	public static Host.Machine Machine(CSteamID me, bool host) {
		Host.Machine m = new Host.Machine();
		users[m] = me;
		Use(m);
		Application.dataPath = Path.Combine(Path.GetTempPath(), "creature_game", Path.GetRandomFileName());
		Directory.CreateDirectory(Path.Combine(Application.dataPath, "StreamingAssets", "_CustomCreatures"));
		Host.AddLevel("CONNECT", () => Lobby(host));
		Host.AddLevel("_breed", () => new GameObject("GameController") { tag = "GameController" }.AddComponent<breedManager>().creature = Saver().makeCreature(Bred(host).Split('\n')));
		Host.AddLevel("5_UnstableEarth", UnstableEarth);
		Host.AddLevel("0_TheHunt", () => Floor(new Vector3(0f, -10f, 0f), 40f));
		Application.LoadLevel("CONNECT");
		return m;
	}

	// runs the machines frame by frame, each as its own user
	public static void Play(float seconds, params Host.Machine[] machines) {
		for (int i = 0; i < (int)Math.Round(seconds / Host.frameTime); i++) {
			foreach (Host.Machine m in machines) { Use(m); Host.Frame(); }
		}
	}

	// the machine that runs from now on, and its user
	public static void Use(Host.Machine m) {
		Host.Use(m);
		SteamHost.SetCurrentUser(users[m], names[users[m]]);
	}

	// the trigger of guy's creature, that checkpoints and coins are touched by
	public static Collider Touch(GameObject guy) { return guy.GetComponent<shared_functions>().mycreature.transform.Find("cube/touch").GetComponent<Collider>(); }

	public static GameObject Net() { return GameObject.FindGameObjectWithTag("netManage"); }
	static saverLoader Saver() { return GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>(); }

	static T Part<T>(GameObject parent, string name) where T : Component {
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		return g.AddComponent<T>();
	}

	// netManage with its HUD, prefabs and the load window, the creatures ("jesus") and the lobby's camera
	static void Lobby(bool host) {
		GameObject net = new GameObject("netManage") { tag = "netManage" };
		GameplayGod god = net.AddComponent<GameplayGod>();
		lobbyGod lobby = net.AddComponent<lobbyGod>();
		Map_Control map = net.AddComponent<Map_Control>();
		Extra_Control extra = net.AddComponent<Extra_Control>();
		net.AddComponent<Linguist>();
		net.AddComponent<Music_Control>();
		lobby.host = host;
		lobby.inLobby = true;
		lobby.current_lobbyID = (ulong)lobbyId;
		map.chatBox = Part<Text>(net, "chat");
		map.healthGUI_ = Part<Text>(net, "health");
		map.gui_gametype = Part<Text>(net, "game type");
		map.respawn_widget = Part<Animation>(net, "respawn").gameObject;
		map.respawn_text = Part<Text>(map.respawn_widget, "text");
		god.press_shift_view = Part<Text>(net, "press shift").gameObject;
		perkmaster hud = Part<perkmaster>(net, "hud");
		map.perklord = hud.gameObject;
		hud.wepSplash = Part<Animation>(hud.gameObject, "weapon splash");
		hud.screenBlood = Part<Animation>(hud.gameObject, "blood");
		hud.perkIcon = Part<Image>(hud.gameObject, "perk icon").gameObject;
		hud.ammoText = Part<Text>(hud.gameObject, "ammo");
		hud.shrinkText = Part<Text>(hud.gameObject, "shrink");
		pregame_fade_scr fade = Part<pregame_fade_scr>(net, "pregame fade");
		god.pregame_fade = fade.gameObject;
		fade.fade = fade.gameObject.AddComponent<Image>();
		fade.clock = Part<Text>(net, "clock");
		fade.scoreboard = Part<Text>(net, "scoreboard");
		frame_holder outro = Part<frame_holder>(net, "outro");
		outro.gameObject.AddComponent<Image>();
		outro.frames = new[] { new Sprite(), new Sprite() };
		outro.speed = 0.1f;
		map.outro = outro.gameObject;
		map.breedSCROLL = Part<Transform>(net, "breed scroll").gameObject;
		map.coinParticle = Host.MakePrefab(new GameObject("coin sparkle"));
		map.playerPrefab = Player(false);
		map.AI_prefab = Player(true);

		GameObject button = new GameObject("load button");
		button.AddComponent<loadButtonScr>();
		Part<Text>(button, "Text");
		foreach (string n in new[] { "ImageR", "whitey", "Image" }) Part<Image>(button, n);
		extra.loadWindow = Part<loadControl>(net, "load window").gameObject;
		extra.loadWindow.GetComponent<loadControl>().loadButton_type = Host.MakePrefab(button);
		extra.loadWindow_canvas = Part<Transform>(extra.loadWindow, "canvas");

		// the built-in creatures, one a bot kind, and the camera that takes creature pictures
		saverLoader saver = new GameObject("jesus") { tag = "jesus" }.AddComponent<saverLoader>();
		foreach (string kind in new[] { "Blobby", "Cubert", "Wobbles", "Spike" }) {
			GameObject c = saver.makeCreature(new[] { "-1 0 0 0 1.2 1.2 1.2 0.5 0.5 0.9" });
			c.transform.parent = saver.transform;
			c.SetActive(false);
			saver.creatureParents.Add(c);
			saver.creatureNames.Add(kind);
		}
		Camera snap = Part<Camera>(saver.gameObject, "snap camera");
		snap.gameObject.AddComponent<screenshotTaker>();
		saver.gameObject.AddComponent<morpher>().snapCam = snap;

		GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		cam.AddComponent<SmoothFollow>();
		cam.AddComponent<botSelectionControl>();
		mainMenu_ctr menu = cam.AddComponent<mainMenu_ctr>();
		menu.player_list = Part<Transform>(cam, "players");
		menu.chosen_texts = new[] { Part<Text>(cam, "game type"), Part<Text>(cam, "map") };
		menu.creatures_text = Part<Text>(cam, "creatures");
		menu.canvas_mapbuttons = Part<Transform>(cam, "map buttons").gameObject;
	}

	// a player (or bot): body box, its scripts; a bot has its own route finder and simpleAI, which packet 12 turns on at the host
	static GameObject Player(bool bot) {
		GameObject p = new GameObject(bot ? "bot" : "player");
		p.AddComponent<Rigidbody>().isKinematic = true;
		p.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1f, 0.8f);
		foreach (Type t in new[] { typeof(shared_functions), typeof(creature_animator), typeof(player_local_hunting), typeof(powerupCTR), typeof(weaponCTR) }) p.AddComponent(t);
		if (bot) {
			p.AddComponent<AI_functions>();
			p.AddComponent<simpleAI>().enabled = false;
			p.GetComponent<shared_functions>().AI_controller = p;
		}
		return Host.MakePrefab(p);
	}

	// a level's ground: spawn points and a checkpoint over it, and route nodes on it for the bots (a grid, `size` across, from `corner`)
	static void Floor(Vector3 corner, float size) {
		GameObject ground = new GameObject("ground");
		ground.AddComponent<BoxCollider>();
		ground.transform.localScale = new Vector3(200f, 1f, 200f);
		ground.transform.position = corner;
		Nodes(corner, size / 3f);
		for (int i = 0; i < 4; i++) new GameObject("spawn") { tag = "Respawn" }.transform.position = corner + new Vector3(i % 2, 0, i / 2) * size + Vector3.up;
		CheckpointBehaviour checkpoint = new GameObject("checkpoint") { tag = "checkpoint" }.AddComponent<CheckpointBehaviour>();
		checkpoint.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		checkpoint.transform.position = corner + new Vector3(size / 2f, 1f, size / 2f);
		checkpoint.flare = Part<ParticleSystem>(checkpoint.gameObject, "flare").gameObject;
		checkpoint.lt = Part<Light>(checkpoint.gameObject, "light").gameObject;
		perkLister pickups = new GameObject("perklister") { tag = "perklister" }.AddComponent<perkLister>();
		pickups.spawns = new[] { new GameObject("pickup spawn") };
		pickups.perkPrefab = Host.MakePrefab(new GameObject("perk") { tag = "perk" });
		pickups.weaponPrefab = Host.MakePrefab(new GameObject("weapon") { tag = "weapon" });
		pickups.weaponModels = new[] { Host.MakePrefab(new GameObject("gun")) };
	}

	static void Nodes(Vector3 corner, float step) {
		GameObject nav = new GameObject("navGod") { tag = "navGod" };
		nav.AddComponent<navmesh_functions>();
		navmesh_point[] n = new navmesh_point[16];
		for (int i = 0; i < 16; i++) {
			n[i] = Part<navmesh_point>(nav, "node");
			n[i].transform.position = corner + new Vector3(i / 4, 0, i % 4) * step + Vector3.up;
			if (i % 4 > 0) { n[i].neighbours.Add(n[i - 1].gameObject); n[i - 1].neighbours.Add(n[i].gameObject); }
			if (i >= 4) { n[i].neighbours.Add(n[i - 4].gameObject); n[i - 4].neighbours.Add(n[i].gameObject); }
		}
	}

	// the plane with its tile and coin prefabs and two hazards, spawn points over the corner tiles, route nodes on the tiles
	static void UnstableEarth() {
		GameObject tile = new GameObject("tile") { tag = "floor" };
		tile.AddComponent<Rigidbody>().isKinematic = true;
		tile.AddComponent<BoxCollider>();
		tile.transform.localScale = new Vector3(1.4f, 0.4f, 1.4f);
		new GameObject("flash").transform.parent = tile.transform;
		GameObject coin = new GameObject("coin") { tag = "Coin_" };
		coin.AddComponent<coinInstance_unstable>();
		GameObject plane = new GameObject("Plane") { tag = "Plane" };
		plane.AddComponent<new_unstable_EVENTS>().blades = new[] { new GameObject("blade 1"), new GameObject("blade 2") };
		plane.AddComponent<Network_unstableearthSetup>();
		FloorController2 floor = plane.AddComponent<FloorController2>();
		floor.floorObj = Host.MakePrefab(tile);
		floor.coinType = Host.MakePrefab(coin);
		for (int i = 0; i < 4; i++) new GameObject("spawn") { tag = "Respawn" }.transform.position = new Vector3(i % 2, 0, i / 2) * 4.5f + new Vector3(0f, -9f, 0f);
		Nodes(new Vector3(0f, -10.3f, 0f), 1.5f);
	}
}
