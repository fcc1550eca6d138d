/*
 * Tests the handover from lobby to match and what happens inside it. Build adds the jesus object
 * with saverLoader, morpher and snap camera, plus the breed scroll, the outro and two lobby
 * entries. Settings delivers the host's settings packet to the current user. The handshake test
 * feeds the client's packets 22, 21 and 23 and watches the map load only after the last one. The
 * spawn test drives two machines through Scene.ToMap. The file test covers receiving,
 * acknowledging and withdrawing a shared creature. Inbox keeps only each packet's first byte, its
 * type.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests {
	/// <summary>
	/// Loaded once from the data folder next to the test binaries and shared by every test.
	/// </summary>
	static readonly string sample = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "data", "creature.tbxx"));
	static saverLoader saver;
	static Extra_Control extra;

	// the scene plus what these jobs need: "jesus" with a snap camera, the breed scroll, the outro, two lobby entries
	static void Build(string level, CSteamID me) {
		Scene.Build(level, me);
		GameObject jesus = new GameObject("jesus");
		jesus.tag = "jesus";
		saver = jesus.AddComponent<saverLoader>();
		GameObject snap = new GameObject("snap");
		jesus.AddComponent<morpher>().snapCam = snap.AddComponent<Camera>();
		snap.AddComponent<screenshotTaker>();
		extra = Scene.net.GetComponent<Extra_Control>();
		Scene.map.breedSCROLL = new GameObject("scroll");
		Scene.map.gui_gametype = new GameObject("type").AddComponent<Text>();
		Scene.map.outro = new GameObject("outro");
		Scene.map.outro.AddComponent<Image>();
		frame_holder f = Scene.map.outro.AddComponent<frame_holder>();
		f.speed = 1f;
		f.frames = new Sprite[] { new Sprite() };
		// The entries are replaced by exactly two, each holding a lvl Text child.
		List<GameObject> entries = Scene.cam.GetComponent<mainMenu_ctr>().menu_players;
		entries.Clear();
		for (int i = 0; i < 2; i++) {
			entries.Add(new GameObject("entry"));
			Text lvl = new GameObject("lvl").AddComponent<Text>();
			lvl.text = "lvl " + i;
			lvl.transform.parent = entries[i].transform;
		}
		Host.Frame();
	}

	// the host's game settings: 2 players, map 5, game type 1, 3 minutes, breeding, no bots, spawns 4 and 7
	static void Settings(byte breedSecs) {
		// The settings are sent to SteamUser.GetSteamID(), so they go to whichever user is current
		// when Settings is called.
		Scene.Send(Scene.host, SteamUser.GetSteamID(), 2, 2, 5, 1, 3, breedSecs, 0, 4, 7);
		Host.Run(0.1f);
	}

	// the packet types waiting for `user`
	static List<byte> Inbox(CSteamID user) {
		CSteamID me = SteamUser.GetSteamID();
		SteamHost.SetCurrentUser(user, SteamFriends.GetFriendPersonaName(user));
		List<byte> types = new List<byte>();
		uint size, read;
		CSteamID from;
		while (SteamNetworking.IsP2PPacketAvailable(out size)) {
			byte[] p = new byte[size];
			SteamNetworking.ReadP2PPacket(p, size, out read, out from);
			types.Add(p[0]);
		}
		SteamHost.SetCurrentUser(me, SteamFriends.GetFriendPersonaName(me));
		return types;
	}

	[Fact]
	public void HandshakeCarriesCreaturesThenMapLoads() {
		Build("CONNECT", Scene.host);
		Settings(1);
		GameObject gc = new GameObject("GameController");
		gc.tag = "GameController";
		// The host's creature is built from the sample lines. With breedSecs 1, the 1.1 s run ends
		// breeding.
		gc.AddComponent<breedManager>().creature = saver.makeCreature(sample.Split('\n'));
		Host.Run(1.1f); // breeding is over: the host has its own creature
		Scene.Send(Scene.client, Scene.host, 22);
		Scene.Send(Scene.client, Scene.host, 21, Scene.god.SerializeObject("-1 0 0 0 2 1 1 1 0 0\n"));
		Host.Run(0.1f);
		// After 22 and 21 the host counts itself ready but not the client, so the level stays
		// _breed.
		Assert.Equal(new[] { true, false }, extra.host_areweready);
		Assert.Equal("_breed", Application.loadedLevelName);
		Scene.Send(Scene.client, Scene.host, 23); // the client has every creature too
		Host.Run(0.1f);
		Assert.Equal("5_UnstableEarth", Application.loadedLevelName);
		// creatureBuffer is indexed by player: the host's creature at 0 and the client's at 1,
		// each described back to its source text.
		Assert.Equal(sample, saver.describeCreature(Scene.map.creatureBuffer[0]));
		Assert.Equal("-1 0 0 0 2 1 1 1 0 0\n", saver.describeCreature(Scene.map.creatureBuffer[1]));
		// The client received packets 21, 22 and 24, in that order.
		Assert.Equal(new byte[] { 21, 22, 24 }, Inbox(Scene.client));
	}

	[Fact]
	public void AfterBreedingEveryoneSpawnsWithTheirCreatureAndTheClockRuns() {
		Host.Machine[] both = Scene.ToMap(0, 0, true);
		for (int me = 0; me < 2; me++) {
			Program.Use(both[me]);
			Map_Control map = Program.Net().GetComponent<Map_Control>();
			int[] spawns = Program.Net().GetComponent<GameplayGod>().initialSpawns;
			saverLoader saver = GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>();
			Assert.Equal(me, map.localPlayerNumber);
			Assert.True(map.playerObjects[me].GetComponent<shared_functions>().localPlayer);
			for (int p = 0; p < 2; p++) {
				// Each player's x is compared exactly with the spawn point chosen by
				// initialSpawns.
				Assert.True(map.playerObjects[p].transform.position.x == map.spawnPoints[spawns[p]].transform.position.x);
				Assert.Equal(Program.Bred(p == 0), saver.describeCreature(map.playerObjects[p].GetComponent<shared_functions>().mycreature));
			}
			// The AI's creature text is fixed, and its simpleAI runs only on the host (me == 0).
			Assert.Equal("-1 0 0 0 1.2 1.2 1.2 0.5 0.5 0.9\n", saver.describeCreature(map.AI_player_objects[0].GetComponent<shared_functions>().mycreature));
			Assert.Equal(me == 0, map.AI_player_objects[0].GetComponent<simpleAI>().enabled);
			Assert.False(map.disableControls);
			// The three-minute round shows 2:59 on the clock.
			Assert.Equal("2:59", Program.Net().GetComponent<GameplayGod>().pregame_fade.GetComponent<pregame_fade_scr>().clock.text);
		}
		Map_Control m = Program.Net().GetComponent<Map_Control>(); // Bob's
		CheckpointBehaviour cp = GameObject.FindGameObjectWithTag("checkpoint").GetComponent<CheckpointBehaviour>();
		Host.Trigger(cp.gameObject, Program.Touch(m.playerObjects[0])); // Alice's creature here: not Bob's to open
		// Vector3.zero means no checkpoint has been reached.
		Assert.True(m.last_checkpoint == Vector3.zero);
		Host.Trigger(cp.gameObject, Program.Touch(m.playerObjects[1]));
		Assert.True(m.last_checkpoint == cp.transform.position && cp.lt.GetComponent<Light>().color == Color.green);
		// A marker value shows that the third trigger changes nothing.
		m.last_checkpoint = Vector3.one;
		Host.Trigger(cp.gameObject, Program.Touch(m.playerObjects[1])); // open already
		Assert.True(m.last_checkpoint == Vector3.one);
		Program.Use(both[0]);
		m = Program.Net().GetComponent<Map_Control>();
		GameObject bob = m.playerObjects[1];
		GameObject.FindGameObjectWithTag("perklister").GetComponent<perkLister>().recieved_spawn_weapon(0);
		m.try_pickup_weapon(1, 0);
		// After the spawn and pickup, the weapon model hangs from the creature's shoulder.
		Assert.Same(bob.GetComponent<shared_functions>().mycreature.GetComponent<cubeParent>().shoulder.transform, bob.GetComponent<weaponCTR>().weaponModel.transform.parent);
		Program.Net().GetComponent<GameplayGod>().net_toAll(12, true, new byte[] { 1, 0 }); // Bob is in play already
		// A respawn for a player already in play is logged and ignored, and the existing object is
		// kept.
		Assert.Contains("encountered zombie bug...", Host.logged);
		Assert.Same(bob, m.playerObjects[1]);
		Program.Net().GetComponent<GameplayGod>().net_toAll(11, true, new byte[] { 1, 0, 0, 0 }); // Alice kills Bob
		Program.Play(5.1f, both);
		// 5.1 s after packet 11, the victim's animator is active again on both machines and the
		// respawn widget's last queued animation is GUIrespawn_out.
		foreach (Host.Machine me in both) { Program.Use(me); Assert.True(Program.Net().GetComponent<Map_Control>().playerObjects[1].GetComponent<creature_animator>().active_); }
		Assert.Equal("GUIrespawn_out", Program.Net().GetComponent<Map_Control>().respawn_widget.GetComponent<Animation>().queued[^1]);
	}

	[Fact]
	public void CreatureFileArrivesIsAcknowledgedAndGoes() {
		Build("CONNECT", Scene.client);
		string temp = Application.dataPath + "/StreamingAssets/temp/";
		Scene.Send(Scene.host, Scene.client, 25, Scene.god.SerializeCreature("../x", sample));
		Scene.Send(Scene.host, Scene.client, 25, Scene.god.SerializeCreature("Zed", sample));
		Host.Run(0.2f);
		// The "../x" name is refused with a log line, and nothing is written outside the temp
		// folder.
		Assert.Contains("BAD PACKET", Host.logged);
		Assert.False(File.Exists(Application.dataPath + "/StreamingAssets/x.tbxx"));
		Assert.True(File.Exists(temp + "Zed.tbxx"));
		// The received creature is the only parent and describes back to the sample.
		Assert.Equal(sample, saver.describeCreature(saver.creatureParents.Single()));
		GameObject button = Scene.map.breedSCROLL.transform.GetChild(0).gameObject;
		Assert.True(button.GetComponent<bubbleMouseover>().isCustom);
		// The button image is 800 wide, the same width as the blank picture used when a PNG is
		// missing.
		Assert.Equal(800, button.GetComponent<Image>().sprite.texture.width);

		// the host reads the client's 27: that user's ticket for Zed goes, another's stays
		extra.ticket_theuser_.AddRange(new uint[] { 9, (uint)(ulong)Scene.client });
		extra.ticket_thefile_.AddRange(new[] { "Zed", "Zed" });
		extra.ticket_playername_.AddRange(new[] { "Carl", "Bob" });
		// The client queued its 27 when Zed arrived. Reading it as the host removes only the
		// ticket whose user and file both match.
		SteamHost.SetCurrentUser(Scene.host, "Alice");
		Host.Frame();
		// The three ticket lists are parallel and shrink together at the same index.
		Assert.Equal(new[] { "Carl" }, extra.ticket_playername_);

		SteamHost.SetCurrentUser(Scene.client, "Bob");
		// Packet 26 withdraws Zed: its temp file, creature parent and scroll button all go.
		Scene.Send(Scene.host, Scene.client, 26, Scene.god.SerializeObject("Zed"));
		Host.Frame();
		Assert.False(File.Exists(temp + "Zed.tbxx"));
		Assert.Empty(saver.creatureParents);
		// Unity's equality treats a destroyed object as null; Assert.Null does not.
		Assert.True(button == null);
	}
}
