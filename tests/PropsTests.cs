/*
 * Checks small gameplay and presentation components one at a time. Each test builds bare objects,
 * sets input through Host and reads positions, velocities, sounds or textures after a set number
 * of frames or seconds. Body makes a box with a gravity-free rigidbody, so only the component
 * under test moves it. Hit makes a tagged collider to pass into triggers. Near compares floats
 * within a tolerance, and Jump presses space for one frame, then checks the vertical velocity
 * exactly. Most tests build the CONNECT scene first; the rest only reset the host.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PropsTests {
	// a box with a weightless body (the stand-in has no floors)
	static GameObject Body(float x, float y, float z, string tag = "Untagged") {
		var g = new GameObject();
		g.tag = tag;
		g.transform.position = new Vector3(x, y, z);
		g.AddComponent<BoxCollider>();
		g.AddComponent<Rigidbody>().useGravity = false;
		return g;
	}
	static void Build() { Scene.Build("CONNECT", Scene.host); }
	static T On<T>() where T : Component { return new GameObject().AddComponent<T>(); }
	static Collider Hit(string tag) { return Body(0, 0, 0, tag).GetComponent<Collider>(); }
	static void Near(float want, float got, float tol = 0.05f) { Assert.InRange(got, want - tol, want + tol); }
	static void Jump(float vy, GameObject g) { Host.Press(KeyCode.Space); Host.Frame(); Assert.Equal(vy, g.GetComponent<Rigidbody>().velocity.y); }

	[Fact]
	public void PlayerControlScrollsJumpsBounces() {
		Build();
		var p = Body(0, 0, 1);
		var pc = p.AddComponent<PlayerControl>();
		var src = p.AddComponent<AudioSource>();
		var sf = p.AddComponent<shared_functions>();
		pc.bounceA = new AudioClip(); pc.bounceB = new AudioClip();
		Host.SetAxis("Horizontal", 1); Host.Run(1);
		// One second of Horizontal input moves about 3.1 along x while z stays at 0.
		Near(3.1f, p.transform.position.x, 0.1f);
		Assert.Equal(0, p.transform.position.z);
		// The jump does nothing until canJump is set; after that it gives exactly 8.
		Jump(0, p);
		sf.canJump = true;
		Jump(8, p);
		// junk throws along its forward (up): arriving at 4 gives 9*0.9, at 8.1 gives 10.6*0.9
		Collider junk = Hit("junk");
		junk.transform.rotation = Quaternion.Euler(-90, 0, 0);
		var rb = p.GetComponent<Rigidbody>();
		rb.velocity = Vector3.down * 4;
		Host.Trigger(p, junk);
		Near(8.1f, rb.velocity.y, 0.01f);
		Host.Trigger(p, junk);
		Near(9.54f, rb.velocity.y, 0.01f);
		// The two bounces alternate clips, B first and then A.
		Assert.Equal(new[] { pc.bounceB, pc.bounceA }, src.oneShots.Select(s => s.Key));
	}

	[Fact]
	public void PlayerControlDebugWithSmoothFollow() {
		Build();
		Scene.cam.AddComponent<Animation>();
		// The follow starts disabled, yet after 3 s the camera sits 5 above the player and 10 away
		// horizontally.
		Scene.cam.AddComponent<SmoothFollow>().enabled = false;
		var floor = On<BoxCollider>();
		// A 20 by 1 by 20 floor placed so its top is at y 0, under the player.
		floor.size = new Vector3(20, 1, 20);
		floor.transform.position = new Vector3(0, -0.5f, 0);
		var p = Body(0, 0, 0);
		p.AddComponent<PlayerControl>().debug_mode = true;
		Jump(8, p);
		p.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Host.Run(3);
		Vector3 off = Scene.cam.transform.position - p.transform.position;
		Near(5, off.y, 0.1f);
		Near(10, new Vector3(off.x, 0, off.z).magnitude);
	}

	[Fact]
	public void PlayerControl0AndDebugctr() {
		Build();
		// With the camera yawed 90 degrees, Vertical input moves PlayerControl0 along x, while
		// debugctr moves along z. Each covers 2.45 in one second.
		Scene.cam.transform.rotation = Quaternion.Euler(30, 90, 0);
		var p = Body(0, -6.5f, 0);
		var d = Body(0, -6.5f, 5);
		p.AddComponent<PlayerControl0>(); d.AddComponent<debugctr>();
		Host.SetAxis("Vertical", 1); Host.Run(1);
		Near(2.45f, p.transform.position.x);
		Near(7.45f, d.transform.position.z);
		// disabled: a held key neither moves nor jumps (debugctr ignores it)
		Scene.map.disableControls = true;
		Host.Run(1);
		Near(2.45f, p.transform.position.x);
		// Jump gives nothing while controls are disabled, but debugctr still gets 7.
		Jump(0, p);
		Assert.Equal(7, d.GetComponent<Rigidbody>().velocity.y);
		Scene.map.disableControls = false;
		// Whether the jump works depends on height: at y -6 it gives nothing, at -6.6 it gives
		// 8.5.
		p.transform.position = new Vector3(0, -6, 0);
		Jump(0, p);
		p.transform.position = new Vector3(0, -6.6f, 0);
		Jump(8.5f, p);
	}

	[Fact]
	public void RaceControllerCheckpointAndDeaths() {
		Build();
		var flash = new GameObject(); flash.SetActive(false);
		Body(0, 0, 0, "Plane").AddComponent<coinLister>().checkpointFlash = flash;
		var car = Body(0, 0, 0);
		var rc = car.AddComponent<RaceController>();
		var follow = Scene.cam.AddComponent<SmoothFollow>(); follow.target = car.transform;
		// 45 steps of 2 degrees face +x, then 49 steps of 0.0625 drive
		Host.SetAxis("Horizontal", 1); Host.Run(0.9f);
		Host.SetAxis("Horizontal", 0); Host.SetAxis("Vertical", 1); Host.Run(1);
		Near(3.06f, car.transform.position.x);
		Collider cp = Hit("checkpoint");
		cp.transform.position = new Vector3(5, 0, 0);
		Host.Trigger(car, cp);
		// The respawn point is the checkpoint raised by 0.5. The flash shows, then is gone within
		// 0.6 s.
		Assert.Equal(new Vector3(5, 0.5f, 0), rc.lastSpawn);
		Assert.True(flash.activeSelf);
		Host.Run(0.6f);
		Assert.False(flash.activeSelf);
		Collider junk = Hit("junk");
		junk.GetComponent<Rigidbody>().velocity = Vector3.forward * 2;
		// Junk hitting at 2 leaves the car running. At 4 it disables the car and clears the follow
		// target.
		Host.Trigger(car, junk);
		Assert.True(rc.enabled);
		junk.GetComponent<Rigidbody>().velocity = Vector3.forward * 4;
		Host.Trigger(car, junk);
		Assert.False(rc.enabled);
		Assert.Null(follow.target);
	}

	[Fact]
	public void RaceController1MouseStrafeDeath() {
		Build();
		var follow = Scene.cam.AddComponent<SmoothFollow>(); follow.enabled = false;
		var car = Body(0, 0, 0);
		var rc = car.AddComponent<RaceController1>();
		// vis and camFollow share one object.
		rc.vis = rc.camFollow = new GameObject();
		Host.SetAxis("Mouse X", 1); Host.Run(0.2f);
		// Mouse X input switches the camera follow on.
		Assert.True(follow.enabled);
		Host.SetAxis("Mouse X", 0); Host.SetAxis("Horizontal", 1); Host.Run(1);
		// 10 frames of 4 degrees, then 49 steps of 0.05 along the turned right
		Vector3 right = Quaternion.Euler(0, 40, 0) * Vector3.right * 2.45f;
		Near(right.z, car.transform.position.z);
		// After the DEADLY hit, vis is hidden and x stays where it was, even with Horizontal still
		// held.
		Host.Trigger(car, Hit("DEADLY")); Host.Run(1);
		Assert.False(rc.vis.activeSelf);
		Near(right.x, car.transform.position.x);
	}

	[Fact]
	public void PlatformSpinsAndTips() {
		Host.Reset();
		var plat = Body(0, 0, 0);
		var pm = plat.AddComponent<PlatformMove>();
		pm.platform = plat; pm.moveSpeed = 1;
		pm.startTransform = new GameObject().transform;
		pm.endTransform = new GameObject().transform;
		pm.endTransform.position = new Vector3(2, 0, 0);
		Spin z = On<Spin>(), y = On<Spin>();
		// At speed 3, each spinner reaches 30 degrees after 0.2 s on its axis; CoinSpin turns
		// about y.
		z.speed = y.speed = 3; y.axis = true;
		var coin = On<CoinSpin>();
		var left = On<TipLeft>().gameObject.AddComponent<Rigidbody>();
		var mid = On<TipMiddle>().gameObject.AddComponent<Rigidbody>();
		mid.transform.rotation = Quaternion.Euler(0, 0, 20);
		Host.Run(0.2f);
		Near(30, z.transform.eulerAngles.z, 0.1f);
		Near(30, y.transform.eulerAngles.y, 0.1f);
		Near(30, coin.transform.eulerAngles.y, 0.1f);
		Host.Run(1.3f);
		Near(1.48f, plat.transform.position.x);
		Host.Run(1.5f);
		Near(1, plat.transform.position.x);
		// The platform's x is checked after 1.5 s and 3 s in total. The left tipper has leaned to
		// 30 degrees by then.
		Near(30, left.transform.eulerAngles.z, 0.5f);
		// TipMiddle rocks through upright to the other side and back
		var swing = new List<float>();
		// Angles are wrapped into the range -180 to 180, so a tilt to one side reads as negative.
		for (int i = 0; i < 130; i++) { Host.Frame(); swing.Add(Mathf.Repeat(mid.transform.eulerAngles.z + 180, 360) - 180); }
		Assert.InRange(swing.Min(), -25, -15);
		Assert.InRange(swing.Max(), 15, 25);
	}

	[Fact]
	public void FloaterSplashAndBuoyancy() {
		Host.Reset();
		var splash = Host.MakePrefab(Body(0, 0, 0, "splash"));
		splash.AddComponent<AudioSource>();
		Collider water = Hit("junk");
		var b = Body(1, 2, 3);
		var rb = b.GetComponent<Rigidbody>(); rb.useGravity = true;
		b.AddComponent<floater>().splash = splash;
		Host.Frame();
		rb.velocity = Vector3.down * 2;
		Host.Trigger(b, water);
		// Entering the water at 2 makes no splash. At 3 the prefab appears at the body's position
		// with its sound playing.
		Assert.Null(GameObject.FindGameObjectWithTag("splash"));
		rb.velocity = Vector3.down * 3;
		Host.Trigger(b, water);
		var made = GameObject.FindGameObjectWithTag("splash");
		Assert.True(made.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(b.transform.position, made.transform.position);
		Host.Run(2);
		// After 2 s in water with gravity on, the body rises at about 1.7.
		Near(1.7f, rb.velocity.y, 0.1f);
		Host.Trigger(b, water, false); Host.Frame();
		// Leaving the water resets drag to 0.
		Assert.Equal(0, rb.drag);
	}

	[Fact]
	public void WarpAndTracer() {
		Host.Reset();
		var r = On<Renderer>();
		r.transform.localScale = Vector3.one * 2;
		var warp = r.gameObject.AddComponent<warp_ctrl>();
		warp.textures = new[] { new Texture(), new Texture() };
		warp.textures_B = new[] { new Texture(), new Texture() };
		warp.go(0.5f, 1); Host.Run(3.6f);
		// After go(0.5, 1) and 3.6 s, the renderer is on and shows textures[1]; 1.3 s later it
		// shows textures_B[1].
		Assert.True(r.enabled && r.material.mainTexture == warp.textures[1]);
		Host.Run(1.3f);
		Assert.Same(warp.textures_B[1], r.material.mainTexture);
		var sizes = new List<float>();
		for (int i = 0; i < 300; i++) { Host.Frame(); sizes.Add(r.transform.localScale.x); }
		Near(0, sizes.Min(), 0.01f); // shrinks to nothing, not past it
		Assert.False(r.enabled);
		// Once hidden, the renderer's scale is back to 2.
		Assert.Equal(2, r.transform.localScale.x);

		var line = On<LineRenderer>();
		var bullet = line.gameObject.AddComponent<BulletBehaviour>();
		bullet.end = new Vector3(10, 0, 0);
		bullet.setvalues(2, 1, 1);
		// the tracer grows in, runs its path, shrinks into the end; then it is gone
		var lengths = new List<float>();
		// The loop stops once the line is destroyed. Thirteen lengths mean it lasted 13 frames.
		for (int i = 0; i < 30 && line != null; i++) { Host.Frame(); lengths.Add(line.positions[1].x - line.positions[0].x); }
		Assert.Equal(new float[] { 0, 0, 1, 2, 2, 2, 2, 2, 2, 2, 2, 2, 1 }, lengths);
	}

	[Fact]
	public void MusicFadesAndShuffles() {
		Build();
		var m = Scene.net.GetComponent<Music_Control>();
		var music = Scene.net.GetComponent<AudioSource>();
		m.music_menu = new AudioClip(); m.music_breed = new AudioClip(); m.exitRoom = new AudioClip();
		m.music_gameplay = new[] { new AudioClip(), new AudioClip(), new AudioClip(), new AudioClip() };
		m.play_menu_music();
		Assert.True(music.isPlaying && music.clip == m.music_menu);
		// Menu music plays at 0.27. The breed switch dips below 0.2 mid-fade and settles at 0.162.
		Near(0.27f, music.volume, 0.001f);
		m.play_breed_music(); Host.Run(0.3f);
		Assert.InRange(music.volume, 0.01f, 0.2f);
		Host.Run(0.8f);
		Assert.Same(m.music_breed, music.clip);
		Near(0.162f, music.volume, 0.001f);
		var order = new List<AudioClip>();
		for (int i = 0; i < 8; i++) { m.play_gameplay_music(); Host.Run(0.6f); order.Add(music.clip); }
		Assert.Equal(4, order.Take(4).Distinct().Count());
		// Eight calls play four distinct clips and then repeat them in the same order.
		Assert.Equal(order.Take(4), order.Skip(4));
		m.play_exitRoom(); Host.Run(0.2f);
		// The exit sound is a single one-shot on sfx_source at volume 0.35.
		Assert.Equal(new KeyValuePair<AudioClip, float>(m.exitRoom, 0.35f), m.sfx_source.oneShots.Single());
	}

	[Fact]
	public void FrameHolderAndDebugDex() {
		Build();
		Sprite[] f = { new Sprite(), new Sprite(), new Sprite() };
		var img = On<Image>();
		var fh = img.gameObject.AddComponent<frame_holder>();
		fh.frames = f; fh.speed = 0.5f;
		img.gameObject.SetActive(false);
		var intro = Object.Instantiate(fh);
		// The clone is set to autoplay and active, while the outro image stays inactive until
		// do_outro.
		intro.autoplay = true; intro.gameObject.SetActive(true);
		Scene.map.outro = img.gameObject;
		Scene.map.do_outro("5_UnstableEarth");
		var shown = new List<Sprite>();
		for (int i = 0; i < 6; i++) { Assert.Equal("CONNECT", Application.loadedLevelName); Host.Frame(); shown.Add(img.sprite); }
		// At speed 0.5 each frame shows for two frames. The level stays CONNECT throughout, then
		// loads once the frames end, and the intro clone is switched off.
		Assert.Equal(new[] { f[0], f[0], f[1], f[1], f[2], f[2] }, shown);
		Assert.Equal("5_UnstableEarth", Application.loadedLevelName);
		Assert.False(intro.gameObject.activeSelf);

		var dex = On<Debug_dex>();
		dex.source = dex.gameObject.AddComponent<AudioSource>();
		dex.bounceA = new AudioClip(); dex.bounceB = new AudioClip();
		dex.play_bounce(); dex.play_bounce();
		// Bounces alternate clips, B first and then A.
		Assert.Equal(new[] { dex.bounceB, dex.bounceA }, dex.source.oneShots.Select(s => s.Key));
	}
}
