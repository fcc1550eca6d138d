/*
 * Drives the diving game through the host. Level builds the scene with a plane, its spawns and
 * backgrounds, a board under a stand with a Physix trigger, and a diver with a Rigidbody,
 * BoxCollider and AudioSource. It wires either the first or the second set of control and player
 * scripts to them, then runs one frame. Shoot presses Space and hands the diver the board trigger
 * twice, with timed runs in between. The tests then check the aim, the shot velocity, checkpoint
 * scoring and its message, respawning, the trampoline and the second set of scripts.
 */
using Steamworks;
using UnityEngine;
using Xunit;

public class DivingTests {
	GameObject diver, hide;
	Collider board;
	diving_variables plane;
	Rigidbody rb;

	// the diving level: a plane with 12 spawns and 6 backgrounds, a board with its Physix trigger, a diver
	void Level(bool second) {
		Scene.Build("diving", Scene.host);
		// One score slot for each of the two players, since the checkpoint test reads both slots.
		Scene.map.scores = new int[2];
		Scene.net.GetComponent<Music_Control>().diveNoises = new AudioClip[] { new AudioClip(), new AudioClip(), new AudioClip(), new AudioClip(), new AudioClip() };
		Scene.cam.AddComponent<PerspectiveSwitcher>();
		GameObject p = new GameObject("Plane");
		p.tag = "Plane";
		plane = p.AddComponent<diving_variables>();
		plane.spawns = new GameObject[12];
		// Spawn i is at (10i, -5i, 0), so spawn 2 is at (20, -10, 0) and spawn 1 is at (10, -5,
		// 0).
		for (int i = 0; i < 12; i++) { plane.spawns[i] = new GameObject("spawn"); plane.spawns[i].transform.position = new Vector3(i * 10, -i * 5, 0); }
		plane.backgrounds = new GameObject[6];
		for (int i = 0; i < 6; i++) plane.backgrounds[i] = new GameObject("bg");
		GameObject b = new GameObject("board");
		b.transform.parent = new GameObject("stand").transform;
		b.transform.localPosition = new Vector3(0.2f, -0.75f, 0.8f);
		board = Trigger("Physix");
		board.transform.parent = b.transform;

		diver = new GameObject("diver");
		diver.transform.position = new Vector3(1, 0, 2);
		rb = diver.AddComponent<Rigidbody>();
		diver.AddComponent<BoxCollider>();
		diver.AddComponent<AudioSource>();
		if (second) {
			hide = new GameObject("visual");
			hide.transform.parent = diver.transform;
			Diving_ControlScr1 ctr = new GameObject("parentController").AddComponent<Diving_ControlScr1>();
			ctr.player = diver;
			ctr.ray = ctr.gameObject.AddComponent<LineRenderer>();
			Diving_playerScr1 d = diver.AddComponent<Diving_playerScr1>();
			d.hide = hide;
			d.parentController = ctr.gameObject;
		} else {
			Scene.cam.AddComponent<Diving_ControlScr>().ray = Scene.cam.AddComponent<LineRenderer>();
			diver.AddComponent<shared_functions>().localPlayer = true;
			diver.AddComponent<Diving_playerScr>().initZ_ = 2;
		}
		// The diver fills slot 0 and the other player's slot stays empty.
		Scene.map.playerObjects = new GameObject[] { diver, null };
		Host.Frame();
	}

	static Collider Trigger(string tag) {
		GameObject g = new GameObject(tag);
		g.tag = tag;
		return g.AddComponent<BoxCollider>();
	}

	// fire; the board throws the diver up unarmed, then shoots it on the armed bounce
	void Shoot() {
		Host.Press(KeyCode.Space);
		Host.Frame();
		Host.Trigger(diver, board);
		Host.Run(0.5f);
		// The first, unarmed bounce frees the diver and throws it straight up, with no sideways
		// speed and an upward speed above 2.
		Assert.Null(diver.transform.parent);
		Assert.Equal(0f, rb.velocity.x);
		Assert.True(rb.velocity.y > 2f);
		Host.Run(0.6f);
		Host.Trigger(diver, board);
		Host.Run(0.4f);
	}

	[Fact]
	public void AimAndFireShootsWithTheBoardsForce() {
		Level(false);
		Diving_ControlScr aim = Scene.cam.GetComponent<Diving_ControlScr>();
		Host.SetAxis("Vertical", -1);
		Host.SetAxis("Horizontal", 1);
		Host.Run(0.5f);
		Host.SetAxis("Vertical", 0);
		// Half a second with Vertical at -1 leaves the aim at 15 degrees.
		Assert.Equal(15f, aim.angle, 2);
		Host.Run(1.5f);
		Host.SetAxis("Horizontal", 0);
		Assert.Equal(100f, aim.power);
		Vector3 ray = aim.ray.positions[1] - aim.ray.positions[0];
		// The drawn aim ray has length 5 along the aim angle, so its x part is 5·cos 15° ≈ 4.830.
		Assert.Equal(5f * Mathf.Cos(15 * Mathf.Deg2Rad), ray.x, 3);

		Shoot();
		Assert.False(aim.canControl);
		Assert.True(aim.camLerp);
		Assert.True(Scene.cam.GetComponent<Camera>().orthographic);
		// The expected speed is 100 · 7.5 · cos 15° · 0.02 ≈ 14.49, from power 100 at the
		// 15-degree angle.
		Assert.Equal(100 * 7.5f * Mathf.Cos(15 * Mathf.Deg2Rad) * 0.02f, rb.velocity.x, 2);
		Assert.Equal(Quaternion.identity, board.transform.parent.localRotation);
		// The third one-shot the diver plays must be the fifth dive noise.
		Assert.Same(Scene.net.GetComponent<Music_Control>().diveNoises[4], diver.GetComponent<AudioSource>().oneShots[2].Key);
	}

	[Fact]
	public void CheckpointScoresAndTellsTheOthers() {
		Level(false);
		Host.Trigger(diver, Trigger("checkpoint"));
		// One checkpoint gives the local player 10 points and queues one message for the client.
		Assert.Equal(10, Scene.map.scores[0]);
		Assert.Equal(1, SteamHost.Pending(Scene.client));
		// The client sends a type-14 message back to the host, and that message must credit the
		// second slot with 10.
		Scene.Send(Scene.client, Scene.host, 14, 9, 1);
		Host.Frame();
		Assert.Equal(10, Scene.map.scores[1]);
	}

	[Fact]
	public void DeathSendsTheDiverToItsCheckpointsSpawn() {
		Level(false);
		Diving_ControlScr aim = Scene.cam.GetComponent<Diving_ControlScr>();
		diver.GetComponent<Diving_playerScr>().myspawn = 2;
		Host.Press(KeyCode.R); // before the shot it does nothing
		Shoot();
		Host.Press(KeyCode.R);
		Host.Run(4.1f);
		Assert.True(aim.canControl);
		Assert.False(aim.camLerp);
		Assert.False(Scene.cam.GetComponent<Camera>().orthographic);
		// The diver is expected back at spawn 2, moved to about (21, -9.7, 2).
		Assert.True(Vector3.Distance(new Vector3(21, -9.7f, 2), diver.transform.position) < 0.2f);
		Assert.True(plane.backgrounds[3].activeSelf && !plane.backgrounds[0].activeSelf);

		// alive, the turn ends 1.5 s later; the eleventh checkpoint's spawn is the finish
		diver.GetComponent<Diving_playerScr>().myspawn = 11;
		Shoot();
		// With no death the turn is still running 5.2 s after the shot and ends within the next
		// 0.4 s.
		Host.Run(5.2f);
		Assert.False(aim.canControl);
		Host.Run(0.4f);
		Assert.True(aim.canControl);
		bool got;
		SteamUserStats.GetAchievement("achieve_dive", out got);
		Assert.True(got);
	}

	[Fact]
	public void TrampolineThrowsWithItsForce() {
		Level(false);
		Collider t = Trigger("Finish");
		t.gameObject.AddComponent<trampoline_var>().FORCE = 20;
		t.transform.rotation = Quaternion.Euler(0, 0, -135);
		Host.Trigger(diver, t);
		// The force of 20 splits equally over x and y: 20 / √2 ≈ 14.142 each.
		Assert.Equal(14.142f, rb.velocity.x, 2);
		Assert.Equal(14.142f, rb.velocity.y, 2);
	}

	[Fact]
	public void SecondVariantShootsDiesAndRespawns() {
		Level(true);
		Diving_ControlScr1 ctr = diver.GetComponent<Diving_playerScr1>().parentController.GetComponent<Diving_ControlScr1>();
		Shoot();
		Assert.False(ctr.shootMe);
		// The speed is 50 · 7.5 · cos 45° · 0.02 ≈ 5.30.
		Assert.Equal(50 * 7.5f * Mathf.Cos(45 * Mathf.Deg2Rad) * 0.02f, rb.velocity.x, 2);
		Host.Trigger(diver, Trigger("checkpoint"));
		Host.Trigger(diver, Trigger("DEADLY"));
		// A DEADLY trigger hides the diver's visual until the respawn.
		Assert.False(hide.activeSelf);
		Host.Run(4.1f);
		Assert.True(ctr.canControl && hide.activeSelf);
		// After the one checkpoint the diver is back at spawn 1, moved in the same way to about
		// (11, -4.7, 2).
		Assert.True(Vector3.Distance(new Vector3(11, -4.7f, 2), diver.transform.position) < 0.2f);
	}
}
