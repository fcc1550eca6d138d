/*
 * Exercises the lobby over the simulated Steam layer. The long test runs three machines through
 * joining, a refused START, a settings change, chat, bots, a kick and a shared creature. The short
 * tests feed packets straight into one CONNECT scene. Build adds the game-type text, outro and
 * chosen-text objects that START and the mode buttons write to. Inbox switches the current Steam
 * user to read another user's queued packets, then switches back, so the caller's identity is
 * unchanged afterwards.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests {
	static mainMenu_ctr menu;
	/// <summary>
	/// Re-read on every access, so it follows whichever scene the latest Build made.
	/// </summary>
	static string chat { get { return Scene.map.chatBox.text; } }

	// the CONNECT scene, plus the wiring START and the mode buttons need
	static void Build(CSteamID me) {
		Scene.Build("CONNECT", me);
		menu = Scene.cam.GetComponent<mainMenu_ctr>();
		Scene.map.gui_gametype = new GameObject("gametype").AddComponent<Text>();
		Scene.map.outro = new GameObject("outro");
		Scene.map.outro.AddComponent<Image>();
		// A single empty frame gives the outro something to play.
		Scene.map.outro.AddComponent<frame_holder>().frames = new Sprite[1];
		menu.canvas_mapbuttons = new GameObject("maps");
		menu.chosen_texts = new[] { new GameObject("t").AddComponent<Text>(), new GameObject("m").AddComponent<Text>() };
	}

	// reads `who`'s inbox as that user
	static List<byte[]> Inbox(CSteamID who) {
		CSteamID me = SteamUser.GetSteamID();
		SteamHost.SetCurrentUser(who, SteamFriends.GetFriendPersonaName(who));
		var got = new List<byte[]>();
		// Reading removes each packet, so the loop drains the queue in arrival order, one array
		// per packet.
		while (SteamNetworking.IsP2PPacketAvailable(out uint n)) {
			byte[] b = new byte[n];
			SteamNetworking.ReadP2PPacket(b, n, out n, out _);
			got.Add(b);
		}
		SteamHost.SetCurrentUser(me, SteamFriends.GetFriendPersonaName(me));
		return got;
	}

	/// <summary>
	/// A throwaway mode button labelled "pick" plus its index, so the test can see which label
	/// lands in chosen_texts.
	/// </summary>
	static void Pick(int menutype, int index) {
		GameObject b = new GameObject("button");
		gamemode_button g = b.AddComponent<gamemode_button>();
		g.index = index;
		g.menutype = menutype;
		GameObject t = new GameObject("Text");
		t.transform.parent = b.transform;
		t.AddComponent<Text>().text = "pick" + index;
		g.clickme();
	}

	// Alice hosts with a bot; Bob and Carl join after her list was built; each machine says welcome every second; she adds a bot, kicks Carl, shares a creature
	[Fact]
	public void JoinersConnectGetTheLobbyChatAndStartOnlyOnFreshAnswers() {
		Host.Reset();
		SteamHost.Reset();
		Host.Machine a = Program.Machine(Program.alice, true);
		SteamHost.CreateLobby(Scene.lobbyId, Program.alice);
		string frog = Path.Combine(Application.dataPath, "StreamingAssets", "_CustomCreatures", "frog");
		File.WriteAllText(frog + ".tbxx", "-1 0 0 0 1 1 1 1 0 0");
		// The frog file and its PNG let the host's load window list it later.
		File.WriteAllBytes(frog + ".png", new Texture2D(9, 9).EncodeToPNG());
		Program.Play(0.5f, a);
		// A bot is added before anyone has joined.
		Camera.main.GetComponent<botSelectionControl>().host_add_bot(2);
		Host.Machine b = Program.Machine(Program.bob, false), c = Program.Machine(Program.carl, false);
		Program.Play(0.7f, a, b, c);
		SteamHost.JoinLobby(Scene.lobbyId, Program.bob);
		SteamHost.JoinLobby(Scene.lobbyId, Program.carl);
		Program.Play(0.5f, a, b, c); // Alice has both joiners' welcome, they not yet hers
		// Three START presses 0.06 s apart, made while the joiners still lack the host's welcome.
		// The host is then told a joiner is not fully connected, the joiner sees that the game
		// can't start, and goto_netBreed stays false.
		for (int i = 0; i < 3; i++) { Program.Use(a); Camera.main.GetComponent<mainMenu_ctr>().start_button(); Program.Play(0.06f, a, b, c); }
		Program.Use(b);
		Assert.Contains("CAN'T START GAME!", Program.Net().GetComponent<Map_Control>().chatBox.text);
		Program.Use(a);
		Assert.Contains("Bob has not fully connected yet.", Program.Net().GetComponent<Map_Control>().chatBox.text);
		Assert.False(Program.Net().GetComponent<GameplayGod>().goto_netBreed);
		// Another second lets welcomes cross in both directions.
		Program.Play(1f, a, b, c);
		Program.Use(a);
		// The requested 300 is read back as 255 on every machine.
		Camera.main.GetComponent<mainMenu_ctr>().host_change_setting(2, 300);
		Program.Net().GetComponent<Map_Control>().sendChat("go?");
		Camera.main.GetComponent<botSelectionControl>().host_add_bot(3);
		Program.Use(c);
		Program.Net().GetComponent<Map_Control>().sendChat("yes");
		Program.Use(b);
		Camera.main.GetComponent<botSelectionControl>().host_add_bot(0); // not the host: nothing
		Program.Play(0.5f, a, b, c);
		foreach (Host.Machine m in new[] { a, b, c }) {
			Program.Use(m);
			// With three humans every machine reports 2 here, and later, with two humans, 1.
			Assert.Equal(2, Camera.main.GetComponent<mainMenu_ctr>().totalConnected);
			Assert.Equal(255, Camera.main.GetComponent<mainMenu_ctr>().roundsecs);
			// Humans come first in join order, then bots in the order added. The non-host's add
			// left no trace.
			Assert.Equal(new[] { "Alice", "Bob", "Carl", "Wobbles", "Spike" }, Camera.main.GetComponent<mainMenu_ctr>().menu_players.Select(p => p.name));
			// Chat lines from the host and from a client appear next to each other, in the order
			// sent, inside their colour tags.
			Assert.Contains("Alice: go?</color><color=#FFFFFF>\nCarl: yes", Program.Net().GetComponent<Map_Control>().chatBox.text);
		}
		Program.Use(a);
		Camera.main.GetComponent<mainMenu_ctr>().menu_players[2].GetComponent<kick_player_scr>().do_kick(); // Carl
		Program.Play(0.5f, a, b, c);
		Program.Use(c);
		Assert.False(Program.Net().GetComponent<lobbyGod>().inLobby);
		// The kicked machine leaves the lobby, empties its player list and is told in chat.
		Assert.Empty(Camera.main.GetComponent<mainMenu_ctr>().menu_players);
		Assert.Contains("kicked", Program.Net().GetComponent<Map_Control>().chatBox.text);
		Program.Use(a);
		// After the kick, index 2 points at the first bot, so the same call now removes it.
		Camera.main.GetComponent<mainMenu_ctr>().menu_players[2].GetComponent<kick_player_scr>().do_kick(); // Wobbles
		loadControl load = Program.Net().GetComponent<Extra_Control>().loadWindow.GetComponent<loadControl>();
		load.populate_list();
		load.loadButtons[0].GetComponent<loadButtonScr>().clicked();
		load.ok_clicked(); // Alice shares the frog
		Program.Play(0.5f, a, b);
		foreach (Host.Machine m in new[] { a, b }) {
			Program.Use(m);
			Assert.Equal(1, Camera.main.GetComponent<mainMenu_ctr>().totalConnected);
			// fully_connected_ on each machine lists only the other human.
			Assert.Equal(new[] { m == a ? Program.bob : Program.alice }, Program.Net().GetComponent<lobbyGod>().fully_connected_);
			Assert.Equal(new[] { "Alice", "Bob", "Spike" }, Camera.main.GetComponent<mainMenu_ctr>().menu_players.Select(p => p.name));
		}
		Assert.Equal("frog", GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>().creatureNames[4]);
		Program.Use(a);
		// No ticket is pending, and this time START sends both machines to breeding.
		Assert.Empty(Program.Net().GetComponent<Extra_Control>().ticket_thefile_);
		Camera.main.GetComponent<mainMenu_ctr>().start_button();
		Program.Play(0.1f, a, b);
		foreach (Host.Machine m in new[] { a, b }) { Program.Use(m); Assert.True(Program.Net().GetComponent<GameplayGod>().goto_netBreed); }
	}

	[Fact]
	public void ChatShowsOwnerColourAndUnresolvedSender() {
		Build(Scene.client);
		// Packet type 1 carries the serialized chat text.
		byte[] hi = Scene.god.SerializeObject("hi");
		Scene.Send(Scene.host, Scene.client, 1, hi);
		// Sender 99 is not in the lobby, so its line shows as unresolved in grey, while the host's
		// line uses its own colour.
		Scene.Send((CSteamID)99UL, Scene.client, 1, hi);
		Host.Frame();
		Assert.Contains("<color=#F7FF59>\nAlice: hi</color>", chat);
		Assert.Contains("<color=#AAAAAA>\n< unresolved player >: hi</color>", chat);
	}

	[Fact]
	public void AllReadyStartsWithPickedGameTypeAndMap() {
		Build(Scene.host);
		Pick(0, 4);
		Pick(0, 7);
		Pick(1, 5);
		Pick(1, 10);
		// Once both the client and the host have sent packet 29 with value 1, the host sends a
		// single start packet to the client.
		Scene.Send(Scene.client, Scene.host, 29, 1);
		Scene.Send(Scene.host, Scene.host, 29, 1);
		Host.Frame();
		byte[] start = Inbox(Scene.client).Single();
		Assert.Equal(new byte[] { 2, 2, 5, 4, 3, 60, 0 }, start.Take(7));
		// The seven leading bytes are fixed. The two trailing bytes are compared sorted, so only
		// their values, 0 and 1, matter and not their order.
		Assert.Equal(new byte[] { 0, 1 }, start.Skip(7).OrderBy(b => b));
		Assert.Equal("Rebirth", Scene.map.gui_gametype.text);
		Assert.Equal("pick4", menu.chosen_texts[0].text);
	}
}
