// The start: does the engine's part of loading 5_UnstableEarth with this machine as the host and Bob as a
// client, runs a round of simulated time and prints what happens: the packets Bob receives, the chat and the scores.
using System;
using System.IO;
using Steamworks;
using UnityEngine;

public class Program {
	static readonly CSteamID alice = (CSteamID)76561190000000001UL, bob = (CSteamID)76561190000000002UL;

	static void Main() {
		Host.Reset();
		Application.dataPath = Path.Combine(Path.GetTempPath(), "unstable_earth_example");
		SteamHost.SetCurrentUser(bob, "Bob");
		SteamHost.SetCurrentUser(alice, "Alice");
		SteamHost.CreateLobby((CSteamID)4000UL, alice, bob);

		// netManage comes from the lobby, started before the level loads
		GameObject net = new GameObject("netManage");
		net.tag = "netManage";
		GameplayGod god = net.AddComponent<GameplayGod>();
		lobbyGod lobby = net.AddComponent<lobbyGod>();
		Map_Control map = net.AddComponent<Map_Control>();
		net.AddComponent<Extra_Control>();
		net.AddComponent<Linguist>();
		Music_Control music = net.AddComponent<Music_Control>();
		map.chatBox = new GameObject("chat").AddComponent<UnityEngine.UI.Text>();
		god.pregame_fade = new GameObject("pregame_fade");
		pregame_fade_scr fade = god.pregame_fade.AddComponent<pregame_fade_scr>();
		fade.scoreboard = new GameObject("scoreboard").AddComponent<UnityEngine.UI.Text>();
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		lobby.host = true;
		lobby.inLobby = true;
		lobby.current_lobbyID = 4000UL;
		Host.Frame();
		lobby.rebuildPlayers(false);
		god.game_host_ID = alice;
		Application.LoadLevel("5_UnstableEarth");

		Collider[] touch = BuildLevel(god, map);
		music.unstDrop = new AudioClip();
		music.unstRebuild = new AudioClip();

		for (int second = 1; second <= 75; second++) {
			Host.Run(1f);
			if (second == 12) {
				// Alice's creature touches a coin here; Bob's machine tells the host of the one he touched
				GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin_");
				Host.Trigger(coins[0], touch[0]);
				SteamHost.SetCurrentUser(bob, "Bob");
				god.net_toHost(14, new byte[] { 5, (byte)coins[1].GetComponent<coinInstance_unstable>().coinIndex, 1 }, true);
				SteamHost.SetCurrentUser(alice, "Alice");
			}
			if (second == 30) {
				// both fall through the holes: the host tells everyone of each death (packet 11, no killer)
				Console.WriteLine("t=30s both players fall off");
				for (int i = 0; i < 2; i++) god.net_toAll(11, true, new byte[] { (byte)i, 69, 0, 0 });
			}
			PrintBobsInbox(second);
		}
		Console.WriteLine("drop sounds " + music.sfx_source.oneShots.FindAll(s => s.Key == music.unstDrop).Count
			+ ", rebuild sounds " + music.sfx_source.oneShots.FindAll(s => s.Key == music.unstRebuild).Count);
		Console.WriteLine("scores: Alice " + map.scores[0] + ", Bob " + map.scores[1]);
	}

	// the level as Unity loads it: the players of the lobby and the Unstable Earth plane; returns the colliders that touch for each player
	public static Collider[] BuildLevel(GameplayGod god, Map_Control map) {
		// the players: a body each, its creature following it; the touching collider sits two levels below the creature
		map.playerObjects = new GameObject[2];
		map.AI_player_objects = new GameObject[0];
		map.creatureBuffer = new GameObject[2];
		map.scores = new int[2];
		map.coinParticle = Host.MakePrefab(new GameObject("coin sparkle"));
		Collider[] touch = new Collider[2];
		for (int i = 0; i < 2; i++) {
			GameObject player = new GameObject(god.lobby_names_[i]);
			player.transform.position = new Vector3(1.5f * i, -9f, 1.5f);
			player.AddComponent<Rigidbody>().useGravity = false;
			player.AddComponent<BoxCollider>();
			shared_functions sf = player.AddComponent<shared_functions>();
			sf.localPlayer = i == 0;
			sf.REAL_PLAYER = true;
			GameObject creature = new GameObject("creature");
			creature.AddComponent<cubeParent>().parentPlayer = player;
			GameObject body = new GameObject("body");
			body.transform.parent = creature.transform;
			GameObject cube = new GameObject("cube");
			cube.tag = "Player";
			cube.transform.parent = body.transform;
			touch[i] = cube.AddComponent<BoxCollider>();
			sf.mycreature = player.AddComponent<creature_animator>().creature = creature;
			map.playerObjects[i] = player;
		}

		// the plane with its tile and coin prefabs and two hazards
		GameObject tile = new GameObject("tile");
		tile.AddComponent<Rigidbody>().isKinematic = true;
		new GameObject("flash").transform.parent = tile.transform;
		GameObject coin = new GameObject("coin");
		coin.tag = "Coin_";
		coin.AddComponent<coinInstance_unstable>();
		GameObject plane = new GameObject("Plane");
		plane.tag = "Plane";
		plane.AddComponent<new_unstable_EVENTS>().blades = new GameObject[] { new GameObject("blade 1"), new GameObject("blade 2") };
		plane.AddComponent<Network_unstableearthSetup>();
		FloorController2 floor = plane.AddComponent<FloorController2>();
		floor.floorObj = Host.MakePrefab(tile);
		floor.coinType = Host.MakePrefab(coin);
		return touch;

	}

	// what Bob's machine receives from the host, read as Bob
	static void PrintBobsInbox(int second) {
		SteamHost.SetCurrentUser(bob, "Bob");
		uint size;
		while (SteamNetworking.IsP2PPacketAvailable(out size)) {
			byte[] p = new byte[size];
			CSteamID from;
			SteamNetworking.ReadP2PPacket(p, size, out size, out from);
			string what = "packet " + p[0];
			if (p[0] == 14) {
				switch (p[1]) {
					case 1: what = "tiles " + p[2] + " and " + p[3] + " drop"; break;
					case 2: what = "floor rebuilds"; break;
					case 3: what = p[2] + " coins spawn, first index " + p[3]; break;
					case 4: what = "stage " + p[2] + " starts"; break;
					case 6: what = "coin " + p[2] + " picked up by player " + p[3]; break;
				}
			} else if (p[0] == 11) {
				what = "player " + p[1] + " died";
			}
			Console.WriteLine("t=" + second + "s Bob receives: " + what);
		}
		SteamHost.SetCurrentUser(alice, "Alice");
	}
}
