/*
 * Builds a one-machine round on a Steam stub, drives it with raw packets and simulated input, then
 * checks what the game shows, moves or sends. Round builds the scene as host or client, wiring
 * prefabs, spawn points, HUD labels and the map's arrays. It then has the host send the spawn
 * packets and handles them in one frame. Client tests use Receive, which delivers host packets and
 * steps a frame, and Sent reads another user's inbox to see what this machine sent. Every test
 * starts with Round, so the static map refers to the latest build.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// in-round events: packets 4 to 13, 17 to 20 and 30 to 33 on a map with two players and a bot
public class RoundTests {
	static Map_Control map;

	/// <summary>
	/// Creates a new GameObject named `name` and returns the T added to it.
	/// </summary>
	static T New<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }
	static Text Label() { return New<Text>("text"); }
	/// <summary>
	/// A box collider whose object is both named and tagged `tag`; pickups and blood are triggers,
	/// the floor is solid.
	/// </summary>
	static GameObject Tagged(string tag, bool trigger) {
		GameObject g = New<BoxCollider>(tag).gameObject;
		g.tag = tag;
		g.GetComponent<Collider>().isTrigger = trigger;
		return g;
	}

	/// <summary>
	/// A player prefab carries a box collider and the five listed components; a bot also gets
	/// simpleAI and AI_functions, with AI_controller pointing at its own object.
	/// </summary>
	static GameObject Prefab(bool bot) {
		Rigidbody p = New<Rigidbody>("player");
		p.useGravity = false;
		p.gameObject.AddComponent<BoxCollider>();
		foreach (System.Type t in new[] { typeof(shared_functions), typeof(creature_animator), typeof(player_local_hunting), typeof(powerupCTR), typeof(weaponCTR) }) p.gameObject.AddComponent(t);
		if (bot) p.GetComponent<shared_functions>().AI_controller = p.gameObject.AddComponent<simpleAI>().gameObject;
		if (bot) p.gameObject.AddComponent<AI_functions>();
		if (bot) p.GetComponent<simpleAI>().enabled = false; // packet 12 turns it on at the host
		return Host.MakePrefab(p.gameObject);
	}

	// this machine is `me`; Alice is player 0, Bob 1, the bot pid 2; spawn points at x = 0, 5, 10 on a floor
	static void Round(CSteamID me) {
		Scene.Build("0_TheHunt", me);
		map = Scene.map;
		Tagged("floor", false).transform.localScale = new Vector3(100, 1, 100);
		map.playerPrefab = Prefab(false);
		map.AI_prefab = Prefab(true);
		map.spawnPoints = new GameObject[3];
		for (int i = 0; i < 3; i++) (map.spawnPoints[i] = new GameObject("spawn")).transform.position = new Vector3(i * 5, 1, 0);
		// Sized for two human players, one bot and three creatures, one per pid.
		map.playerObjects = new GameObject[2];
		map.AI_player_objects = new GameObject[1];
		map.creatureBuffer = new GameObject[3];
		map.scores = new int[2];
		// The host is Alice at index 0 and anyone else is Bob at 1, so Bob below is the local
		// player only in a client build.
		map.localPlayerNumber = me == Scene.host ? 0 : 1;
		Scene.lobby.AI_names_.Add("Botty");
		map.healthGUI_ = Label();
		map.respawn_text = Label();
		map.respawn_widget = New<Animation>("respawn").gameObject;
		map.you_are_infected = Label().gameObject;
		map.zombieOverlay_ = new GameObject("overlay");
		map.zombieOverlay_.SetActive(false);
		map.zombieParticle = Host.MakePrefab(new GameObject("zombie particle"));
		perkmaster hud = New<perkmaster>("hud");
		map.perklord = hud.gameObject;
		hud.wepSplash = New<Animation>("splash");
		hud.screenBlood = New<Animation>("blood screen");
		hud.perkIcon = new GameObject("perk icon");
		hud.ammoText = Label();
		hud.shrinkText = Label();
		Scene.god.bloodPrefab = Host.MakePrefab(Tagged("blood", true));
		Scene.god.press_shift_view = new GameObject("press shift");
		Scene.cam.AddComponent<SmoothFollow>();
		pregame_fade_scr fade = Scene.god.pregame_fade.GetComponent<pregame_fade_scr>();
		fade.fade = Scene.god.pregame_fade.AddComponent<Image>();
		fade.clock = Label();
		fade.scoreboard = Label();
		New<navmesh_functions>("navGod").tag = "navGod";
		New<navmesh_point>("node").transform.parent = GameObject.FindGameObjectWithTag("navGod").transform;
		for (byte p = 0; p < 3; p++) { // the host spawns everyone with the project's creatures
			// Each pid gets its own creature in creatureBuffer before its spawn packet 12 (pid,
			// pid) goes from the host to this machine.
			map.creatureBuffer[p] = New<saverLoader>("jesus").makeCreature(new[] { "-1 0 -0.5 0 1 1 1 1 1 1" });
			Scene.Send(Scene.host, me, 12, p, p);
		}
		// One frame handles the three queued spawn packets.
		Host.Frame();
	}

	static GameObject Bob { get { return map.playerObjects[1]; } }
	static GameObject Of(GameObject guy) { return guy.GetComponent<shared_functions>().mycreature; }

	// the packets of `type` waiting for `user` (read out of its inbox)
	static List<byte[]> Sent(CSteamID user, int type) {
		CSteamID me = SteamUser.GetSteamID();
		// Steam calls act as the current user, so the inbox is switched to `user`, then switched
		// back to this machine afterwards.
		SteamHost.SetCurrentUser(user, SteamFriends.GetFriendPersonaName(user));
		List<byte[]> found = new List<byte[]>();
		uint size, read;
		CSteamID from;
		// Drains the whole inbox: packets of other types are read and dropped, so a later call
		// will not see them.
		while (SteamNetworking.IsP2PPacketAvailable(out size)) {
			byte[] p = new byte[size];
			SteamNetworking.ReadP2PPacket(p, size, out read, out from);
			// The first byte is the type; only the rest is returned.
			if (p[0] == type) found.Add(p[1..]);
		}
		SteamHost.SetCurrentUser(me, SteamFriends.GetFriendPersonaName(me));
		return found;
	}

	// the local player walks forward for a second: units a second
	static float Speed(GameObject guy) {
		Vector3 from = guy.transform.position;
		Host.SetAxis("Vertical", 1f);
		Host.Run(1f);
		// The axis is zeroed again so later steps start without forward input.
		Host.SetAxis("Vertical", 0f);
		// Straight-line distance, so any rise or fall during the second counts too.
		return Vector3.Distance(from, guy.transform.position);
	}

	static bool Achieved(string name) {
		SteamUserStats.GetAchievement(name, out bool got);
		return got;
	}

	/// <summary>
	/// Only for client builds: the host sends to the client, then one frame handles it.
	/// </summary>
	static void Receive(int type, params byte[] msg) {
		Scene.Send(Scene.host, Scene.client, type, msg);
		Host.Frame();
	}

	[Fact]
	public void MovesJumpsAndBotMovesReachTheOthers() {
		Round(Scene.host);
		GameObject alice = map.playerObjects[0];
		// Walks diagonally for half a second, then jumps; the pose is taken on the frame after the
		// jump.
		Host.SetAxis("Vertical", 1f);
		Host.SetAxis("Horizontal", 1f);
		Host.Run(0.5f);
		Host.Press(KeyCode.Space);
		Host.Frame();
		Vector3 at = alice.transform.position;
		Quaternion facing = alice.transform.rotation;
		Host.Press(KeyCode.Space); // in the air: no second jump
		Host.Frame();
		// Exactly one packet 5 reaches Bob's inbox, so the airborne press sent nothing.
		List<byte[]> jumps = Sent(Scene.client, 5);
		Assert.Single(jumps);
		Assert.True(Vector3.Distance(at, Vector3.up) > 2f);

		// The jump was read out before this rebuild as the client; its body is replayed as packet
		// 5 for Alice and, with its first byte set to 0, as packet 33 for the bot.
		Round(Scene.client);
		Scene.Send(Scene.host, Scene.client, 5, jumps[0]);
		jumps[0][0] = 0; // the bot's index
		Receive(33, jumps[0]);
		// Both must take the sender's exact pose and an upward speed of 8.
		foreach (GameObject guy in new[] { map.playerObjects[0], map.AI_player_objects[0] }) {
			Assert.True(guy.transform.position == at && guy.transform.rotation == facing);
			Assert.Equal(8f, guy.GetComponent<Rigidbody>().velocity.y);
		}
	}

	[Fact]
	public void APickupGoesToTheFirstClaimOnly() {
		Round(Scene.host);
		perkLister lister = Tagged("perklister", true).AddComponent<perkLister>();
		lister.spawns = new[] { new GameObject("pickup spawn") };
		lister.perkPrefab = Host.MakePrefab(Tagged("perk", true));
		lister.weaponPrefab = Host.MakePrefab(Tagged("weapon", true));
		lister.weaponModels = new[] { Host.MakePrefab(new GameObject("gun")) };
		// After 21 seconds the lister has laid out its first pickup at lying[0].
		Host.Run(21f);
		GameObject pickup = lister.lying[0];
		// Alice takes the pickup locally a frame before Bob's claim (packet 6) reaches the host,
		// so the claim must lose.
		Host.Trigger(map.playerObjects[0], pickup.GetComponent<Collider>());
		Scene.Send(Scene.client, Scene.host, 6, (byte)(pickup.tag == "perk" ? 0 : 1), 1, 0);
		Host.Frame();
		// Sums the perk and weapon slots: -2 means both are -1 and empty.
		System.Func<GameObject, int> holds = g => g.GetComponent<powerupCTR>().myperk_ + g.GetComponent<weaponCTR>().myWeapon;
		Assert.True(holds(map.playerObjects[0]) > -2);
		Assert.Equal(-2, holds(Bob));
		Assert.True(pickup == null);
		// One packet 7 goes to Bob, and its second byte after the type is 0.
		Assert.Equal(0, Assert.Single(Sent(Scene.client, 7))[1]);
	}

	[Fact]
	public void APerkRunsForItsTime() {
		Round(Scene.client);
		Bob.GetComponent<powerupCTR>().myperk_ = 0; // speed
		Host.Press(KeyCode.E);
		Host.Run(0.04f);
		Assert.Equal(12f, Speed(Bob), 1);
		// Speed takes a second itself, so the next one measures from about 9.04 to 10.04 seconds
		// after E; by then the perk has ended and the speed is back from 12 to 6.
		Host.Run(8f);
		Assert.Equal(6f, Speed(Bob), 1);
		Assert.Equal(-1, Bob.GetComponent<powerupCTR>().myperk_);
	}

	[Fact]
	public void BloodShowsAtTheCreatureAndOnTheHud() {
		Round(Scene.client);
		// Bob (1) is hit down to 75 health: blood appears at his creature, the number shows on the
		// HUD and the blood screen is queued.
		Receive(10, 1, 75);
		Assert.True(GameObject.FindGameObjectWithTag("blood").transform.position == Of(Bob).transform.position);
		Assert.Equal("75", map.healthGUI_.text);
		Assert.Contains("screenblood", map.perklord.GetComponent<perkmaster>().screenBlood.queued);
	}

	[Fact]
	public void TheDeadSpectateThenRespawnWithTheirCreature() {
		Round(Scene.client);
		GameObject creature = Of(Bob);
		// Bob (1) dies; his creature falls and is hidden while the camera watches others.
		Receive(11, 1, 0, 0, 0);
		Assert.Equal("You died.", map.respawn_text.text);
		Host.Run(1f);
		Assert.True(creature.transform.position.y < 0f); // dropped loose from 2
		Host.Press(KeyCode.LeftShift); // from the killer to the next living one, the bot
		Host.Run(2.5f);
		// After 2.5 seconds the camera sits at the bot plus (3, 3, 3).
		Assert.True(Vector3.Distance(Scene.cam.transform.position, map.AI_player_objects[0].transform.position + new Vector3(3, 3, 3)) < 0.1f);
		Assert.False(creature.activeSelf);
		// Packet 12 for Bob respawns the same creature at spawn 0, one unit up, and hands the
		// camera back to him.
		Receive(12, 1, 0);
		Host.Frame();
		Assert.True(creature.activeSelf && creature.transform.position == map.spawnPoints[0].transform.position + Vector3.up);
		Assert.Equal("GUIrespawn_out", map.respawn_widget.GetComponent<Animation>().queued[^1]);
		Assert.Same(Bob.transform, Scene.cam.GetComponent<SmoothFollow>().target);
		// Alice is killed first, so Bob's next death has a dead killer, and his player object must
		// be destroyed.
		Receive(11, 0, 2, 0, 0);
		Receive(11, 1, 0, 0, 0); // killed by the dead Alice
		Assert.Null(Bob);
	}

	[Fact]
	public void ShrinkWearsOffAfterTheCountdown() {
		Round(Scene.client);
		// Shrinks Bob's creature to 0.3 scale and his speed from 6 to 2.
		Receive(13, 1, 2);
		Assert.True(Of(Bob).transform.localScale == Vector3.one * 0.3f);
		Assert.Equal(2f, Speed(Bob), 1);
		// After 15 seconds the shrink has worn off, and exactly one packet 32 has gone to the
		// host.
		Host.Run(15f);
		Assert.True(Of(Bob).transform.localScale == Vector3.one);
		Assert.Equal(6f, Speed(Bob), 1);
		Assert.Single(Sent(Scene.host, 32));
	}

	[Fact]
	public void PolarizerSurvivedSixtySecondsAndFirecrackAreAchievements() {
		Round(Scene.client);
		// Packet 13 with a third byte, then half a second past sixty, then packet 31 for Bob; both
		// achievements must then be set.
		Receive(13, 1, 1, 0);
		Host.Run(60.5f);
		Receive(31, 1);
		Assert.True(Achieved("achieve_polarizer") && Achieved("achieve_firecrack"));
	}

	[Fact]
	public void AZombieIsFastAndWeak() {
		Round(Scene.client);
		// Turning Bob into a zombie sets his health to 40, shows the overlay and speeds him to
		// 9.5.
		Receive(18, 1);
		Assert.Equal("40", map.healthGUI_.text);
		Assert.True(map.zombieOverlay_.activeSelf);
		Assert.Equal(9.5f, Speed(Bob), 1);
	}

	[Fact]
	public void RolesAndRoundOverAreShown() {
		Round(Scene.client);
		Receive(19, 0);
		Assert.Equal("You are the EVIL one.", map.you_are_infected.GetComponent<Text>().text);
		// Round over with Alice (0) as the winner, shown on the respawn text as the widget
		// animates in.
		Receive(17, 3, 0);
		Assert.Equal("Alice wins.", map.respawn_text.text);
		Assert.Equal("GUIrespawn_in", map.respawn_widget.GetComponent<Animation>().queued[0]);
	}

	[Fact]
	public void ScoresGoOnTheScoreboard() {
		Round(Scene.client);
		// The bytes 13 and 8 must show as Alice 3 and Bob -2.
		Receive(20, 13, 8);
		Assert.Equal("Alice: 3\nBob: -2\n", Scene.god.pregame_fade.GetComponent<pregame_fade_scr>().scoreboard.text);
	}

	[Fact]
	public void TheClockEndsTheGameAndScoreIsExp() {
		Round(Scene.host);
		SteamUserStats.SetStat("EXP", 100);
		pregame_fade_scr fade = Scene.god.pregame_fade.GetComponent<pregame_fade_scr>();
		// A two-second game started by packet 3 from the host to itself; at 2.1 seconds the clock
		// has run out.
		fade.gamesecs = 2;
		Scene.Send(Scene.host, Scene.host, 3);
		Host.Frame();
		map.scores[0] = 7;
		Host.Run(2.1f);
		SteamUserStats.GetStat("EXP", out int exp);
		// EXP of 100 plus Alice's score of 7 gives 107.
		Assert.Equal(107, exp);
		Assert.True(map.disableControls);
		Assert.Equal("Game Over", fade.clock.text);
		// The host tells Bob with a single packet 30.
		Assert.Single(Sent(Scene.client, 30));
	}
}
