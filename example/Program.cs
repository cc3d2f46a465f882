// The start. The engine can't run here, so this program plays its part on the stand-in in stubs/: it builds
// what the menu scene (level 0) and level 1 would hold, sets what the Inspector would, then runs frames,
// clicks, keys and the player's public calls, and prints what each job of the scripts did.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Holds the level 1 objects that the example and the tests reach after BuildLevel returns, so they
/// can aim at them, read them or drive them without searching by name.
/// </summary>
public class Level
{
	public PlayerRotation player;
	public waypoint path;
	public bullet shell;
	public folowHeli heliCamera;
	public GameObject camera, health, enemy, tower, tank, crate, apache;
}

public static class Program
{
	/// <summary>
	/// Runs the jobs in order on one shared engine state. Each step either sets input and plays
	/// frames or calls a script's public method, then Print reports jobs 1 to 20. Later steps rely
	/// on earlier ones: job 16, for instance, reads a checkpoint whose enemies job 12 has already
	/// destroyed.
	/// </summary>
	public static void Main()
	{
		// The screen differs from the menu's 1280x800 layout, so each click is scaled up, and
		// GUI.Button must map it back through GUI.matrix.
		Screen.width = 1920;
		Screen.height = 1080;
		menu mainMenu = BuildMenu();
		// The menu script starts only in the first frame after it is built, so the prefs and the
		// banner are read after this frame.
		Engine.Frame();
		Print(1, $"MusicOn {PlayerPrefs.GetString("MusicOn")}, SoundOn {PlayerPrefs.GetString("SoundOn")}, banner shown {AdsManager.SharedObject().bannerShown}, MenuAudio active {mainMenu.MenuAudio.activeSelf}");
		// One press each on the music and sound buttons flips their prefs; the second pair of
		// presses below flips them back.
		Click(1120f, 680f);
		Click(960f, 680f);
		Print(2, $"after the music and sound buttons: MusicOn {PlayerPrefs.GetString("MusicOn")}, MenuAudio active {mainMenu.MenuAudio.activeSelf}, SoundOn {PlayerPrefs.GetString("SoundOn")}");
		Click(1120f, 680f);
		Click(960f, 680f);
		Print(2, $"pressed again: MusicOn {PlayerPrefs.GetString("MusicOn")}, SoundOn {PlayerPrefs.GetString("SoundOn")}");
		Click(20f, 650f);
		// GUI.drawn is cleared and refilled every frame, so the black screen has to be read in the
		// frame of the refused click, before OK is pressed.
		string refused = $"isPlay {menu.isPlay}, banner shown {AdsManager.SharedObject().bannerShown}, black screen {GUI.drawn.Contains(mainMenu.blackimage)}";
		Click(530f, 650f);
		Print(3, $"play with no gyro: {refused}; OK: isPlay {menu.isPlay}");
		// Play was refused with the gyro off; the same click is repeated now with the gyro on.
		Input.gyro.enabled = true;
		Click(20f, 650f);
		// Read right after the click frame, because the next frame's OnGUI clears GUI.drawn.
		bool loading = GUI.drawn.Contains(mainMenu.screenBg);
		// Five seconds is 50 frames of 0.1 s, so any Invoke or coroutine wait of up to five
		// seconds comes due, and a level load requested by then is recorded.
		Engine.Run(5f);
		Print(3, $"play with the gyro on: loading screen {loading}, spinner {Handheld.indicatorStyle} {Handheld.indicatorStarted}, level loaded {Application.loadedLevel}");

		// Back to the menu (level 0) for the rest of its jobs.
		Engine.Unload();
		// Unload destroyed the first menu, so a new one is built, and the next frame starts it.
		// The shared AdsManager survives Unload and keeps its counts.
		mainMenu = BuildMenu();
		Engine.Frame();
		// The first Escape opens the quit prompt; the clicks at (660, 500) and (476, 500) below
		// are the prompt's No and Yes.
		Escape();
		bool prompt = menu.isQuit;
		Click(660f, 500f);
		bool closed = !menu.isQuit;
		Escape();
		Click(476f, 500f);
		Print(4, $"Escape: prompt {prompt}; No: closed {closed}; Escape, Yes: application quit {Application.quit}");
		Escape();
		// (800, 680) is the more-games button; the engine here records the address instead of
		// opening it.
		Click(800f, 680f);
		Print(5, $"store page opened: {Application.openedURL}");
		// Interstitials are counted across both menu starts, since only Engine.Reset replaces the
		// shared AdsManager.
		Print(6, $"interstitials shown over two menu starts: {AdsManager.SharedObject().interstitialsShown}");

		// Clears the menu scene so that its script gets no frames during the level, and sets
		// Application.loadedLevel back to -1.
		Engine.Unload();
		Level level = BuildLevel();
		PlayerRotation player = level.player;
		PlayerProperties gear = player.SPlayerProperties;
		// This frame runs Start on every script of the level, including the two CharacterEnemyAI
		// scripts that count the live enemies.
		Engine.Frame();
		Print(7, $"weapon {player.SelWeapon}, {Models(gear)}, health {player.currentHealth}, HUD font sizes {string.Join("/", player.guiSkin.customStyles.Select(s => s.fontSize))}, sleep timeout {Screen.sleepTimeout}");

		// playAnim is called directly in place of the fire input; each call stands for one press
		// of fire.
		player.playAnim();
		// Spawned copies get "(Clone)" added to their name, so Find locates the muzzle flame by
		// that name.
		Print(8, $"shot: flame {(bool)GameObject.Find("Flame(Clone)")}, animation {gear.GunMachine.animation.playing}, sound {AudioSource.played.Last().name}, rounds {player.playerGunBurst}, recoil to y {player.transform.position.y}");
		// A frame between presses lets time move on, so reload waits come due while the bursts
		// run; the loop ends once the magazine reads 0.
		while (player.playerGunBurst > 0)
		{
			Engine.Frame();
			player.playAnim();
		}
		// Two presses with the magazine empty, to count the empty-click sound.
		player.playAnim();
		player.playAnim();
		Print(8, $"{AudioSource.played.Count(c => c == player.ReloadSound)} automatic reloads, then rounds {player.playerGunBurst}, reserve {player.countReload}; two presses on the empty magazine: {AudioSource.played.Count(c => c == player.EmptyBurstSound)} click, rounds {player.playerGunBurst}");

		// Fires the tommy gun once per frame until its model's last played clip is TTReload, which
		// shows that the magazine ran out.
		player.SelWeapon = player.WEAPON_TT;
		while (gear.GunTT.animation.playing != "TTReload")
		{
			Engine.Frame();
			player.playAnim();
		}
		Print(9, $"{AudioSource.played.Count(c => c == player.TTFireSound)} TTFire shots, recoil to y {player.transform.position.y}, then {gear.GunTT.animation.playing}: magazine {player.DplayerGunBurst}");

		player.SelWeapon = player.WEAPON_RL;
		player.changeWeapon();
		Engine.Run(1f);
		player.playAnim();
		GameObject rocket = GameObject.Find("Rocket(Clone)");
		// Read at once after the shot, before the one-second wait below, to catch the launcher
		// hidden during its reload.
		bool hidden = !player.rlRocket.activeSelf;
		Engine.Run(1f);
		Print(10, $"{rocket.name} pushed by {rocket.rigidbody.force} along the facing {player.transform.forward}, stock {player.counterRL}, launcher reloaded to {player.rlGunBurst}, hidden for the reload {hidden}, then shown {player.rlRocket.activeSelf}");

		// ReloadWeapon acts on whichever weapon SelWeapon names, so it is called once with each
		// selection.
		player.ReloadWeapon();
		string launcher = $"rocket launcher {player.rlGunBurst} round, flame shown {player.prefebRLPartical.activeSelf}";
		player.SelWeapon = player.WEAPON_TT;
		player.ReloadWeapon();
		player.SelWeapon = player.WEAPON_GUN;
		player.ReloadWeapon();
		Print(11, $"{launcher}; tommy gun {gear.GunTT.animation.playing}, magazine {player.DplayerGunBurst}; machine gun {gear.GunMachine.animation.playing}, magazine {player.playerGunBurst}, reserve {player.countReload}");

		// The player turns to the targets: the Health pickup, Enemy1, Tower, then the MiniTank.
		level.camera.transform.forward = new Vector3(1f, 0f, 0f);
		// With the camera at (0, 1, 0) now facing +x and the targets at x = 5, 10, 15 and 20 on y
		// = 1, each ray hits the nearest enabled collider, so the tommy gun's first shot takes the
		// Health pickup.
		player.SelWeapon = player.WEAPON_TT;
		Engine.Run(1f);
		player.playAnim();
		Print(12, $"Health pickup: shown {level.health.activeSelf}, player health {gear.playerHealth}");
		// A target that is hidden, destroyed or has its collider off no longer stops the ray, so
		// the enemies are hit in order of distance.
		foreach (GameObject enemy in new[] { level.enemy, level.tower })
		{
			// Waits 1.5 s, fires, reads the death clip, then waits 1.5 s more so the delayed
			// Destroy has come due; a destroyed object tests false.
			Engine.Run(1.5f);
			player.playAnim();
			string dying = enemy.animation.playing;
			Engine.Run(1.5f);
			Print(12, $"{enemy.tag}: death animation {dying}, destroyed {!enemy}");
		}
		// The last target, the MiniTank at x = 20, is taken with a rocket.
		player.SelWeapon = player.WEAPON_RL;
		player.playAnim();
		// Looked up straight after the shot, when no explosion should exist yet; the later lookup,
		// 0.2 s on, should find one.
		GameObject explosion = GameObject.Find("Explosion(Clone)");
		Engine.Run(0.2f);
		bool exploded = GameObject.Find("Explosion(Clone)");
		Engine.Run(1f);
		Print(12, $"MiniTank hit by the last rocket: explosion {!explosion && exploded}, destroyed {!level.tank}, weapon {player.SelWeapon}, machine gun shown {gear.GunMachine.activeSelf}; stock {player.counterRL}, launcher shown {player.rlRocket.activeSelf}");

		player.SelWeapon = player.WEAPON_RL;
		player.changeWeapon();
		string models = Models(gear);
		player.SelWeapon = player.WEAPON_GUN;
		player.changeWeapon();
		Print(13, $"rocket launcher: {models}; machine gun: {Models(gear)}, SelectedGun {PlayerPrefs.GetInt("SelectedGun")}");

		// Set first, so the print can show whether setActivefalse clears it.
		PlayerRotation.isSnipper = true;
		player.sniperViewTrue();
		bool sniper = (bool)Private(player, "showsniperview");
		player.setActivefalse();
		bool off = !(bool)Private(player, "showsniperview");
		player.sniperViewTrue2();
		Print(14, $"sniper view on {sniper}; off {off}, isSnipper {PlayerRotation.isSnipper}; sniperViewTrue2 on again {Private(player, "showsniperview")}");

		// Three public calls are made directly, with no frame between them. Load is started as a
		// coroutine, which runs up to its first yield at once.
		player.StartGameAgain();
		player.loadResources();
		player.StartCoroutine(player.Load());
		Print(15, $"restart loads level {Application.loadedLevel}; HUD texture {((Texture)Private(player, "texFire")).name}; spinner {Handheld.indicatorStarted}");

		// Enemy1 and Tower, the level's only CharacterEnemyAI objects, are destroyed by now, so
		// their OnDestroy has brought the live count to 0 and set isCheckPointsClear.
		waypoint path = level.path;
		Print(16, $"last enemy gone: next level text {GUI.drawn.Any(t => t.name == "texNextLevel")}, stopraycast {PlayerRotation.stopraycast}, font size {path.guiSkin.customStyles[0].fontSize}");
		// The checkpoint's timing is sampled 4, 6 and 8 seconds after the clear.
		Engine.Run(4f);
		Print(16, $"4 s on: animation {path.animation.playing}, next i {Private(path, "i")}, text {path.isClear}, stopraycast {PlayerRotation.stopraycast}");
		Engine.Run(2f);
		string text = $"text {path.isClear}, stopraycast {PlayerRotation.stopraycast}";
		Engine.Run(2f);
		Print(16, $"6 s on: {text}; 8 s on: stopraycast {PlayerRotation.stopraycast}");
		// The print compares the path's facing after three seconds of rotating with
		// wayPointRotation[1], which is (-10, 0, 10).
		path.isRotate = true;
		Engine.Run(3f);
		Print(16, $"rotating toward {path.wayPointRotation[1]}: facing {path.transform.forward}");

		// OnCollisionEnter is called by hand, because nothing here runs physics; the crate is
		// tagged Container.
		level.shell.OnCollisionEnter(new Collision { gameObject = level.crate });
		GameObject blast = GameObject.Find("Explosion(Clone)");
		// 2.9 s, then 0.2 s more, bracket the three seconds the explosion should last.
		Engine.Run(2.9f);
		bool lasting = blast;
		Engine.Run(0.2f);
		Print(17, $"crate shown {level.crate.activeSelf}, bullet model shown {level.shell.am.gameObject.activeSelf}, explosion for 3 s {lasting && !blast}");

		path.isRotate = false;
		// Moving the path lets FollowTransform, on the player's object, copy the path's position
		// in the next frame, and also its facing because faceForward is set.
		path.transform.position = new Vector3(2f, 0f, 3f);
		Engine.Frame();
		Print(18, $"player at {player.transform.position} facing {player.transform.forward}, as the path it follows");

		// The Apache made by BuildLevel is not followed; only its spawned copy, Apache(Clone), is
		// expected to move the heli camera.
		Transform heliCamera = level.heliCamera.transform;
		string before = $"{heliCamera.position}";
		// LookRotation((1, 0, 1)) faces halfway between +x and +z, so a camera that copies it
		// prints a forward of about (0.71, 0, 0.71).
		UnityEngine.Object.Instantiate(level.apache, new Vector3(5f, 20f, 5f), Quaternion.LookRotation(new Vector3(1f, 0f, 1f), Vector3.up));
		Engine.Frame();
		Print(19, $"no helicopter: at {before}; Apache(Clone) spawned: at {heliCamera.position} facing {heliCamera.forward}");

		Boundary boundary = new Boundary();
		Print(20, $"corners ({boundary.min.x}, {boundary.min.y}) and ({boundary.max.x}, {boundary.max.y})");
	}

	/// <summary>
	/// Builds the menu scene's objects; the menu starts only in the next Engine.Frame, so callers
	/// play a frame before reading its state.
	/// </summary>
	public static menu BuildMenu()
	{
		menu mainMenu = new GameObject("Menu").AddComponent<menu>();
		Assets(mainMenu);
		// Twelve blank custom styles with font size 0, for the menu to index and size.
		mainMenu.mySkin = Skin(12);
		mainMenu.MenuAudio = new GameObject("MenuAudio");
		return mainMenu;
	}

	/// <summary>
	/// Lays level 1 out along the x axis: a camera at (0, 1, 0) tagged MainCamera so that
	/// Camera.main finds it, four targets at x = 5, 10, 15 and 20, and the player following an
	/// object named Path. The Inspector references are set by hand, and no script runs until the
	/// next frame.
	/// </summary>
	public static Level BuildLevel()
	{
		Level level = new Level();
		level.camera = new GameObject("Main Camera") { tag = "MainCamera" };
		level.camera.transform.position = new Vector3(0f, 1f, 0f);
		level.camera.AddComponent<Camera>();
		level.health = Target("Health", 5f);
		level.enemy = Target("Enemy1", 10f);
		level.tower = Target("Tower", 15f);
		level.tank = Target("MiniTank", 20f);
		// Only these two get CharacterEnemyAI, so the checkpoint counts two live enemies; the
		// Health pickup and the MiniTank are not counted.
		foreach (GameObject enemy in new[] { level.enemy, level.tower })
		{
			enemy.AddComponent<Animation>();
			enemy.AddComponent<CharacterEnemyAI>();
		}
		GameObject path = new GameObject("Path");
		path.AddComponent<Animation>();
		level.path = path.AddComponent<waypoint>();
		level.path.guiSkin = Skin(1);
		// Two facings for the path to turn toward; the first, (10, 0, 0), points along +x.
		level.path.wayPointRotation = new[] { new Vector3(10f, 0f, 0f), new Vector3(-10f, 0f, 10f) };
		GameObject body = new GameObject("Player");
		FollowTransform follow = body.AddComponent<FollowTransform>();
		follow.targetTransform = path.transform;
		follow.faceForward = true;
		// PlayerRotation shares its object with the FollowTransform, so following the path moves
		// the player's transform.
		PlayerRotation player = level.player = body.AddComponent<PlayerRotation>();
		Assets(player);
		player.character = body.AddComponent<CharacterController>();
		player.SPlayerProperties = body.AddComponent<PlayerProperties>();
		player.SPlayerProperties.GunTT = Gun("GunTT");
		player.SPlayerProperties.GunMachine = Gun("GunMachine");
		player.SPlayerProperties.RL = Gun("RL");
		player.guiSkin = Skin(3);
		player.cameraPos = level.camera;
		player.gunFireFlame = new GameObject("Flame");
		player.gunFireFlamePos = new GameObject("FlamePos");
		player.prefebFireEffect = new GameObject("FireEffect");
		player.prefabExplosion = new GameObject("Explosion");
		player.rlRocket = new GameObject("Rocket");
		// The Rigidbody is copied into each Rocket(Clone), and the example reads the force on that
		// copy after the launch.
		player.rlRocket.AddComponent<Rigidbody>();
		player.prefebRLPartical = new GameObject("RocketFlame");
		level.shell = new GameObject("Bullet").AddComponent<bullet>();
		level.shell.am = new GameObject("BulletModel").transform;
		// The bullet shares the player's explosion prefab, so both spawn objects named
		// Explosion(Clone).
		level.shell.prefebExplosion = player.prefabExplosion;
		level.crate = new GameObject("Crate") { tag = "Container" };
		level.heliCamera = new GameObject("HeliCamera").AddComponent<folowHeli>();
		level.apache = new GameObject("Apache");
		return level;
	}

	// Clicks a point of the menu's 1280x800 layout, scaled to the screen, in the next frame.
	public static void Click(float x, float y)
	{
		// At 1920x1080, Click(1120, 680) lands at ((1120 + 5) × 1.5, (680 + 5) × 1.35) = (1687.5,
		// 924.75). The 5 moves the point slightly right of and below the given corner, and
		// Engine.Frame clears the click after OnGUI.
		GUI.click = new Vector2((x + 5f) * Screen.width / 1280f, (y + 5f) * Screen.height / 800f);
		Engine.Frame();
	}

	public static void Escape()
	{
		// The key counts for this frame only; Engine.Frame clears Input.pressed after OnGUI.
		Input.pressed = KeyCode.Escape;
		Engine.Frame();
	}

	// A private field, as the Inspector's debug view shows it.
	public static object Private(object script, string field) => script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(script);

	// The art and sounds are missing: each public Texture and AudioClip field gets a blank placeholder named after it.
	static void Assets(MonoBehaviour script)
	{
		// GetFields returns only public fields, so private Texture and AudioClip fields are left
		// as they are.
		foreach (FieldInfo field in script.GetType().GetFields())
		{
			if (field.FieldType == typeof(Texture))
			{
				field.SetValue(script, new Texture { name = field.Name, width = 256 });
			}
			if (field.FieldType == typeof(AudioClip))
			{
				field.SetValue(script, new AudioClip { name = field.Name });
			}
		}
	}

	static GUISkin Skin(int styles) => new GUISkin { customStyles = Enumerable.Range(0, styles).Select(i => new GUIStyle()).ToArray() };

	/// <summary>
	/// Targets sit at y = 1, the camera's height, so a ray along +x passes through their centres;
	/// the Collider makes Physics.Raycast consider them.
	/// </summary>
	static GameObject Target(string tag, float x)
	{
		GameObject target = new GameObject(tag) { tag = tag };
		target.transform.position = new Vector3(x, 1f, 0f);
		target.AddComponent<Collider>();
		return target;
	}

	/// <summary>
	/// Each gun model gets an Animation, so the clip last played on it can be read back.
	/// </summary>
	static GameObject Gun(string name)
	{
		GameObject gun = new GameObject(name);
		gun.AddComponent<Animation>();
		return gun;
	}

	static string Models(PlayerProperties gear) => $"shown tommy gun {gear.GunTT.activeSelf}, machine gun {gear.GunMachine.activeSelf}, rocket launcher {gear.RL.activeSelf}";

	static void Print(int job, string result) => Console.WriteLine($"job {job}: {result}");
}
