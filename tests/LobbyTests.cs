using System.Collections.Generic;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests {
	static mainMenu_ctr menu;
	static string chat { get { return Scene.map.chatBox.text; } }

	// the CONNECT scene, plus the wiring START and the mode buttons need
	static void Build(CSteamID me) {
		Scene.Build("CONNECT", me);
		menu = Scene.cam.GetComponent<mainMenu_ctr>();
		Scene.map.gui_gametype = new GameObject("gametype").AddComponent<Text>();
		Scene.map.outro = new GameObject("outro");
		Scene.map.outro.AddComponent<Image>();
		Scene.map.outro.AddComponent<frame_holder>().frames = new Sprite[1];
		menu.canvas_mapbuttons = new GameObject("maps");
		menu.chosen_texts = new[] { new GameObject("t").AddComponent<Text>(), new GameObject("m").AddComponent<Text>() };
	}

	// reads `who`'s inbox as that user
	static List<byte[]> Inbox(CSteamID who) {
		CSteamID me = SteamUser.GetSteamID();
		SteamHost.SetCurrentUser(who, SteamFriends.GetFriendPersonaName(who));
		var got = new List<byte[]>();
		while (SteamNetworking.IsP2PPacketAvailable(out uint n)) {
			byte[] b = new byte[n];
			SteamNetworking.ReadP2PPacket(b, n, out n, out _);
			got.Add(b);
		}
		SteamHost.SetCurrentUser(me, SteamFriends.GetFriendPersonaName(me));
		return got;
	}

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

	// Alice hosts with a bot and a creature to share; Bob and Carl join after her list was built; each machine says welcome every second
	[Fact]
	public void JoinersConnectGetTheLobbyChatAndStartOnlyOnFreshAnswers() {
		Host.Reset();
		SteamHost.Reset();
		Host.Machine a = Program.Machine(Program.alice, true);
		SteamHost.CreateLobby(Scene.lobbyId, Program.alice);
		File.WriteAllText(Path.Combine(Application.dataPath, "StreamingAssets", "_CustomCreatures", "frog.tbxx"), "-1 0 0 0 1 1 1 1 0 0");
		Camera.main.GetComponent<mainMenu_ctr>().customNames.Add("frog");
		Camera.main.GetComponent<botSelectionControl>().addBot(2, 0);
		Program.Play(0.5f, a);
		Host.Machine b = Program.Machine(Program.bob, false), c = Program.Machine(Program.carl, false);
		Program.Play(0.7f, a, b, c);
		SteamHost.JoinLobby(Scene.lobbyId, Program.bob);
		SteamHost.JoinLobby(Scene.lobbyId, Program.carl);
		Program.Play(0.5f, a, b, c); // Alice has both joiners' welcome, they not yet hers
		for (int i = 0; i < 3; i++) { Program.Use(a); Camera.main.GetComponent<mainMenu_ctr>().start_button(); Program.Play(0.06f, a, b, c); }
		Program.Use(b);
		Assert.Contains("CAN'T START GAME!", Program.Net().GetComponent<Map_Control>().chatBox.text);
		Program.Use(a);
		Assert.Contains("Bob has not fully connected yet.", Program.Net().GetComponent<Map_Control>().chatBox.text);
		Assert.False(Program.Net().GetComponent<GameplayGod>().goto_netBreed);
		Program.Play(1f, a, b, c);
		Program.Use(a);
		Camera.main.GetComponent<mainMenu_ctr>().host_change_setting(2, 300);
		Program.Net().GetComponent<Map_Control>().sendChat("go?");
		Program.Use(c);
		Program.Net().GetComponent<Map_Control>().sendChat("yes");
		Program.Play(0.5f, a, b, c);
		foreach (Host.Machine m in new[] { a, b, c }) {
			Program.Use(m);
			Assert.Equal(2, Camera.main.GetComponent<mainMenu_ctr>().totalConnected);
			Assert.Equal(255, Camera.main.GetComponent<mainMenu_ctr>().roundsecs);
			Assert.Equal(new[] { "Wobbles" }, Program.Net().GetComponent<lobbyGod>().AI_names_);
			Assert.Contains("Alice: go?</color><color=#FFFFFF>\nCarl: yes", Program.Net().GetComponent<Map_Control>().chatBox.text);
			if (m != a) Assert.Equal("frog", GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>().creatureNames[4]);
		}
		Program.Use(a);
		Assert.Empty(Program.Net().GetComponent<Extra_Control>().ticket_thefile_);
		Camera.main.GetComponent<mainMenu_ctr>().start_button();
		Program.Play(0.1f, a, b, c);
		foreach (Host.Machine m in new[] { a, b, c }) { Program.Use(m); Assert.True(Program.Net().GetComponent<GameplayGod>().goto_netBreed); }
	}

	[Fact]
	public void ChatShowsOwnerColourAndUnresolvedSender() {
		Build(Scene.client);
		byte[] hi = Scene.god.SerializeObject("hi");
		Scene.Send(Scene.host, Scene.client, 1, hi);
		Scene.Send((CSteamID)99UL, Scene.client, 1, hi);
		Host.Frame();
		Assert.Contains("<color=#F7FF59>\nAlice: hi</color>", chat);
		Assert.Contains("<color=#AAAAAA>\n< unresolved player >: hi</color>", chat);
	}

	[Fact]
	public void SettingsThenKickTakeClientOut() {
		Build(Scene.client);
		Scene.Send(Scene.host, Scene.client, 15, 1, 45);
		Scene.Send(Scene.host, Scene.client, 15, 2, 120);
		Scene.Send(Scene.host, Scene.client, 16, 0);
		Host.Frame();
		Assert.Equal(45, menu.breedsecs);
		Assert.Equal(120, menu.roundsecs);
		Assert.False(Scene.lobby.inLobby);
		Assert.Equal(1, SteamMatchmaking.GetNumLobbyMembers(Scene.lobbyId));
		Assert.Empty(menu.menu_players);
		Assert.Contains("kicked", chat);
	}

	[Fact]
	public void HostKicksPlayerAndRemovesBot() {
		Build(Scene.host);
		Scene.cam.GetComponent<botSelectionControl>().addBot(0, 0);
		Scene.cam.GetComponent<botSelectionControl>().addBot(1, 1);
		menu.removeAllPlayers();
		Scene.lobby.rebuildPlayers(false);
		menu.menu_players[1].GetComponent<kick_player_scr>().do_kick();
		menu.menu_players[2].GetComponent<kick_player_scr>().do_kick();
		Assert.Equal(new[] { "Cubert" }, Scene.lobby.AI_names_);
		Assert.Equal("Cubert", menu.menu_players[2].name);
		var got = Inbox(Scene.client);
		Assert.Equal(new byte[] { 16, 0 }, got[0]);
		Assert.Equal(new byte[] { 34, 1, 0, 1 }, got[1]);
	}

	[Fact]
	public void AllReadyStartsWithPickedGameTypeAndMap() {
		Build(Scene.host);
		Pick(0, 4);
		Pick(0, 7);
		Pick(1, 5);
		Pick(1, 10);
		Scene.Send(Scene.client, Scene.host, 29, 1);
		Scene.Send(Scene.host, Scene.host, 29, 1);
		Host.Frame();
		byte[] start = Inbox(Scene.client).Single();
		Assert.Equal(new byte[] { 2, 2, 5, 4, 3, 60, 0 }, start.Take(7));
		Assert.Equal(new byte[] { 0, 1 }, start.Skip(7).OrderBy(b => b));
		Assert.Equal("Rebirth", Scene.map.gui_gametype.text);
		Assert.Equal("pick4", menu.chosen_texts[0].text);
	}

	[Fact]
	public void BotListRebuildsBotsAndEntries() {
		Build(Scene.client);
		Scene.lobby.AI_names_.Add("old");
		Scene.Send(Scene.host, Scene.client, 34, 2, 0, 3, 1, 1);
		Host.Frame();
		Assert.Equal(new[] { "Spike", "Cubert" }, Scene.lobby.AI_names_);
		Assert.Equal(4, menu.menu_players.Count);
		kick_player_scr bot = menu.menu_players[3].GetComponent<kick_player_scr>();
		Assert.False(bot.isReal);
		Assert.Equal(1, bot.myindex);
	}
}
