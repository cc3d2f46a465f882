/*
 * Checks each job of the scripts with xUnit against the engine defined here, with parallel runs
 * turned off because the engine and the scripts keep their state in statics. Each test class
 * derives from NewRun, whose constructor resets that state before the class builds its scene with
 * Program.BuildMenu or Program.BuildLevel. The tests then drive the scripts with Engine.Frame and
 * Engine.Run, Program.Click and Program.Escape, or direct public calls. They assert on what the
 * engine recorded: prefs, drawn textures, played clips, the loaded level and the state of objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The engine's state and the scripts' statics last for the run, so each test starts a new run.
public abstract class NewRun
{
	/// <summary>
	/// Engine.Reset clears only the engine's own records, so the scripts' statics are set back
	/// here. The 1920x1080 screen matches the example's, so Program.Click scales clicks the same
	/// way in both.
	/// </summary>
	protected NewRun()
	{
		Engine.Reset();
		menu.isQuit = false;
		menu.showInterstitalOnce = true;
		CharacterEnemyAI.isCheckPointsClear = false;
		PlayerRotation.stopraycast = false;
		Screen.width = 1920;
		Screen.height = 1080;
	}
}

public class MenuTests : NewRun
{
	readonly menu mainMenu;

	public MenuTests()
	{
		// Built only: each test plays the first frame itself, so it can set prefs or the gyro
		// before the menu's Start runs.
		mainMenu = Program.BuildMenu();
	}

	[Fact]
	public void StartKeepsFalseTurnsAMissingPrefTrueAndShowsTheBanner()
	{
		// Stored before that first frame, so Start finds MusicOn already "False" while SoundOn has
		// no value yet.
		PlayerPrefs.SetString("MusicOn", "False");
		Engine.Frame();
		Assert.Equal("False", PlayerPrefs.GetString("MusicOn"));
		Assert.Equal("True", PlayerPrefs.GetString("SoundOn"));
		Assert.True(AdsManager.SharedObject().bannerShown);
		Assert.False(mainMenu.MenuAudio.activeSelf);
	}

	[Fact]
	public void MusicAndSoundButtonsFlipTheirPrefs()
	{
		Engine.Frame();
		Program.Click(1120f, 680f);
		Program.Click(960f, 680f);
		Assert.Equal("False", PlayerPrefs.GetString("MusicOn"));
		Assert.False(mainMenu.MenuAudio.activeSelf);
		Assert.Equal("False", PlayerPrefs.GetString("SoundOn"));
		Program.Click(1120f, 680f);
		Program.Click(960f, 680f);
		Engine.Frame();
		Assert.True(mainMenu.MenuAudio.activeSelf);
		Assert.Equal("True", PlayerPrefs.GetString("SoundOn"));
	}

	[Fact]
	public void PlayWithNoGyroIsRefusedAndOkGoesBack()
	{
		Engine.Frame();
		// (20, 650) is the play button, pressed here with the gyro off.
		Program.Click(20f, 650f);
		Assert.False(AdsManager.SharedObject().bannerShown);
		Assert.Contains(mainMenu.blackimage, GUI.drawn);
		Program.Click(530f, 650f);
		Assert.False(menu.isPlay);
		// Six seconds after OK, no level has been loaded.
		Engine.Run(6f);
		Assert.Equal(-1, Application.loadedLevel);
	}

	[Fact]
	public void PlayWithTheGyroShowsLoadingAndLoadsLevelOne()
	{
		// Turned on before the first frame so that Play is accepted.
		Input.gyro.enabled = true;
		Engine.Frame();
		Program.Click(20f, 650f);
		Assert.Contains(mainMenu.screenBg, GUI.drawn);
		Assert.True(Handheld.indicatorStarted);
		// Five seconds is 50 frames of 0.1 s.
		Engine.Run(5f);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void EscapeTogglesTheQuitPromptWhoseNoClosesAndYesQuits()
	{
		Engine.Frame();
		Program.Escape();
		Assert.True(menu.isQuit);
		Program.Click(660f, 500f);
		Assert.False(menu.isQuit);
		Program.Escape();
		Program.Click(476f, 500f);
		Assert.True(Application.quit);
	}

	[Fact]
	public void MoreGamesOpensTheStorePage()
	{
		Engine.Frame();
		Program.Click(800f, 680f);
		// Only the start of the store address is compared.
		Assert.StartsWith("https://play.google.com/store/apps/developer?id=", Application.openedURL);
	}

	[Fact]
	public void InterstitialShowsOncePerRun()
	{
		// The first frame starts one menu; after Unload a second menu starts during Run.
		// AdsManager.instance outlives Unload, so a count of 1 means the second start showed no
		// interstitial.
		Engine.Frame();
		Engine.Unload();
		Program.BuildMenu();
		Engine.Run(1f);
		Assert.Equal(1, AdsManager.SharedObject().interstitialsShown);
	}
}

public class LevelTests : NewRun
{
	readonly Level level;
	readonly PlayerRotation player;
	readonly PlayerProperties gear;

	public LevelTests()
	{
		// The level is built and its first frame played here, so each test begins with every
		// script's Start already done.
		level = Program.BuildLevel();
		player = level.player;
		gear = player.SPlayerProperties;
		// Stored before that frame, so the level's Start already sees SoundOn.
		PlayerPrefs.SetString("SoundOn", "True");
		Engine.Frame();
	}

	/// <summary>
	/// Model visibility in the order tommy gun, machine gun, rocket launcher.
	/// </summary>
	bool[] Shown() => new[] { gear.GunTT.activeSelf, gear.GunMachine.activeSelf, gear.RL.activeSelf };

	/// <summary>
	/// Counts by reference, as Assets gives each AudioClip field its own object.
	/// </summary>
	int Played(AudioClip clip) => AudioSource.played.Count(c => c == clip);

	// Turns the camera to the targets in a row: the Health pickup, Enemy1, Tower, the MiniTank.
	void Aim() => level.camera.transform.forward = new Vector3(1f, 0f, 0f);

	[Fact]
	public void StartSelectsTheMachineGunAndShowsTheSavedGun()
	{
		Assert.Equal(player.WEAPON_GUN, player.SelWeapon);
		Assert.Equal(new[] { false, true, false }, Shown());
		Assert.Equal(100f, player.currentHealth);
		Assert.Equal(37, player.guiSkin.customStyles[0].fontSize);
		Assert.Equal(-1, Screen.sleepTimeout);
		PlayerPrefs.SetInt("SelectedGun", 3);
		gear.loadPlayerProperties();
		Assert.Equal(new[] { false, false, true }, Shown());
	}

	[Fact]
	public void MachineGunShotFlamesPlaysSpendsRecoilsAndChecksTheHit()
	{
		Aim();
		player.playAnim();
		Assert.True(GameObject.Find("Flame(Clone)"));
		Assert.Equal("Fire", gear.GunMachine.animation.playing);
		Assert.Equal(1, Played(player.FireSound));
		Assert.Equal(29, player.playerGunBurst);
		// The precision 3 compares to three decimal places.
		Assert.Equal(0.05f, player.transform.position.y, 3);
		// With the camera at (0, 1, 0) facing +x, the nearest target on the ray is the Health
		// pickup at x = 5, so this shot takes it.
		Assert.False(level.health.activeSelf);
	}

	[Fact]
	public void MachineGunReloadsWhileTheReserveLastsThenOnlyClicks()
	{
		// The 1000-frame bound ends the loop even if the magazine never empties.
		for (int frame = 0; frame < 1000 && player.playerGunBurst > 0; frame++)
		{
			Engine.Frame();
			player.playAnim();
		}
		// These counts expect a 30-round magazine (29 after one shot) and a reserve of 90: 30 + 3
		// × 30 = 120 shots with three reloads.
		Assert.Equal(120, Played(player.FireSound));
		Assert.Equal(3, Played(player.ReloadSound));
		Assert.Equal(0, player.countReload);
		player.playAnim();
		player.playAnim();
		Assert.Equal(1, Played(player.EmptyBurstSound));
		Assert.Equal(0, player.playerGunBurst);
	}

	[Fact]
	public void TommyGunFiresEightThenReloads()
	{
		player.SelWeapon = player.WEAPON_TT;
		// Also bounded at 1000 frames; the loop stops at the first frame whose last tommy gun clip
		// is TTReload.
		for (int frame = 0; frame < 1000 && gear.GunTT.animation.playing != "TTReload"; frame++)
		{
			Engine.Frame();
			player.playAnim();
		}
		Assert.Equal(8, Played(player.TTFireSound));
		Assert.Equal(8, player.DplayerGunBurst);
		Assert.Equal(0.5f, player.transform.position.y, 3);
	}

	[Fact]
	public void RocketsFlyAlongTheFacingSpendTheStockAndHideTheLauncherWhenNoneIsLeft()
	{
		// The path faces +x and a frame is played, so FollowTransform turns the player the same
		// way before the rocket is fired, and the push of 5000 shows up in force.x.
		level.path.transform.forward = new Vector3(1f, 0f, 0f);
		Engine.Frame();
		player.SelWeapon = player.WEAPON_RL;
		player.playAnim();
		Assert.Equal(5000f, GameObject.Find("Rocket(Clone)").rigidbody.force.x, 1);
		Assert.Equal(1, player.counterRL);
		Assert.Equal(1, player.rlGunBurst);
		Assert.False(player.rlRocket.activeSelf);
		// 1.1 s outlasts the launcher's reload, after which the launcher is shown again.
		Engine.Run(1.1f);
		Assert.True(player.rlRocket.activeSelf);
		player.playAnim();
		Engine.Run(1.1f);
		Assert.Equal(0, player.counterRL);
		Assert.False(player.rlRocket.activeSelf);
		// With no rockets left, this press gives only the empty-click sound.
		player.playAnim();
		Assert.Equal(2, Played(player.RLFireSound));
		Assert.Equal(player.EmptyBurstSound, AudioSource.played.Last());
	}

	[Fact]
	public void ReloadRefillsEachWeapon()
	{
		player.ReloadWeapon();
		Assert.Equal("Reload", gear.GunMachine.animation.playing);
		Assert.Equal(60, player.countReload);
		player.SelWeapon = player.WEAPON_TT;
		// Emptied by hand, so the refill to 8 can only come from ReloadWeapon.
		player.DplayerGunBurst = 0;
		player.ReloadWeapon();
		Assert.Equal("TTReload", gear.GunTT.animation.playing);
		Assert.Equal(8, player.DplayerGunBurst);
		player.SelWeapon = player.WEAPON_RL;
		player.rlGunBurst = 0;
		// Shown by hand so the test can see ReloadWeapon hide it.
		player.prefebRLPartical.SetActive(true);
		player.ReloadWeapon();
		Assert.Equal(1, player.rlGunBurst);
		Assert.False(player.prefebRLPartical.activeSelf);
	}

	[Fact]
	public void HitsTakeTheHealthPickupAndKillEnemiesAndTowers()
	{
		Aim();
		player.SelWeapon = player.WEAPON_TT;
		// Three shots one second apart hit the Health pickup at x = 5, then Enemy1 at 10, then
		// Tower at 15; each target leaves the ray once it is hit.
		for (int shot = 0; shot < 3; shot++)
		{
			Engine.Run(1f);
			player.playAnim();
		}
		Assert.False(level.health.activeSelf);
		Assert.Equal(1000f, gear.playerHealth);
		foreach (GameObject enemy in new[] { level.enemy, level.tower })
		{
			Assert.Contains(enemy.animation.playing, new[] { "Dayingonbelt", "Dayingonback" });
			Assert.False(enemy.GetComponent<Collider>().enabled);
		}
		// The dying targets are destroyed only after a further wait; a destroyed object tests
		// false.
		Engine.Run(1.5f);
		Assert.False(level.enemy);
		Assert.False(level.tower);
	}

	[Fact]
	public void RocketOnAMiniTankExplodesItThenTheMachineGunIsBackAfterTheLaunchersReload()
	{
		Aim();
		// The three nearer targets are hidden so the first rocket reaches the MiniTank at x = 20.
		level.health.SetActive(false);
		level.enemy.SetActive(false);
		level.tower.SetActive(false);
		player.SelWeapon = player.WEAPON_RL;
		player.playAnim();
		Engine.Run(0.2f);
		Assert.True(GameObject.Find("Explosion(Clone)"));
		Engine.Frame();
		Assert.False(level.tank);
		Assert.Equal(player.WEAPON_GUN, player.SelWeapon);
		Assert.Equal(new[] { false, true, false }, Shown());
		Assert.Equal(90, player.countReload);
		Assert.Equal(1, player.rlGunBurst);
	}

	[Fact]
	public void ChangeWeaponShowsOnlyTheSelectedModelAndSavesTheMachineGunOutsideAReload()
	{
		player.SelWeapon = player.WEAPON_RL;
		player.changeWeapon();
		Assert.Equal(new[] { false, false, true }, Shown());
		player.SelWeapon = player.WEAPON_GUN;
		player.changeWeapon();
		Assert.Equal(new[] { false, true, false }, Shown());
		Assert.Equal(2, PlayerPrefs.GetInt("SelectedGun"));
		// Right after ReloadWeapon, changeWeapon leaves the machine gun model hidden.
		player.ReloadWeapon();
		player.changeWeapon();
		Assert.False(gear.GunMachine.activeSelf);
	}

	[Fact]
	public void SniperViewTurnsOnAndOff()
	{
		Aim();
		// checkHit is started first because the assertion below reads player.hit.
		player.StartCoroutine(player.checkHit());
		player.sniperViewTrue2();
		Assert.True((bool)Program.Private(player, "showsniperview"));
		Assert.False(player.hit.collider.enabled);
		// A sniperViewTrue call is queued for one second later. The final asserts come after
		// Run(1f) and expect the view off, so that queued call must not turn it back on.
		player.Invoke("sniperViewTrue", 1f);
		player.sniperViewTrue();
		PlayerRotation.isSnipper = true;
		player.setActivefalse();
		Engine.Run(1f);
		Assert.False((bool)Program.Private(player, "showsniperview"));
		Assert.False(PlayerRotation.isSnipper);
	}

	[Fact]
	public void RestartLoadsLevelOneResourcesLoadAndLoadStartsTheSpinner()
	{
		player.StartGameAgain();
		Assert.Equal(1, Application.loadedLevel);
		player.loadResources();
		Assert.Equal("texFire", ((Texture)Program.Private(player, "texFire")).name);
		// The Load coroutine runs up to its first yield at once.
		player.StartCoroutine(player.Load());
		Assert.True(Handheld.indicatorStarted);
	}

	[Fact]
	public void CheckpointClearsOnceWhenItsLastEnemyIsGone()
	{
		waypoint path = level.path;
		Assert.Equal(37, path.guiSkin.customStyles[0].fontSize);
		Aim();
		// With the pickup hidden, the first tommy gun shot hits Enemy1 and the second hits Tower;
		// each one is destroyed within the next 1.5 s.
		level.health.SetActive(false);
		player.SelWeapon = player.WEAPON_TT;
		player.playAnim();
		Engine.Run(1.5f);
		Assert.False(path.isClear);
		player.playAnim();
		Engine.Run(1.5f);
		// The second destroy brings CharacterEnemyAI's live count to 0, which sets the checkpoint
		// clear.
		Assert.True(path.isClear);
		Assert.True(PlayerRotation.stopraycast);
		Assert.Contains(GUI.drawn, t => t.name == "texNextLevel");
		// The checkpoint is sampled 4 s, 6 s and 8 s after it cleared.
		Engine.Run(4f);
		Assert.Equal("Waypoint1", path.animation.playing);
		Engine.Run(2f);
		Assert.False(path.isClear);
		Assert.True(PlayerRotation.stopraycast);
		Engine.Run(2f);
		Assert.False(PlayerRotation.stopraycast);
		// Private returns a boxed int, which is compared with 2.
		Assert.Equal(2, Program.Private(path, "i"));
	}

	[Fact]
	public void WaypointEasesTheFacingTowardItsRotationWhileRotating()
	{
		level.path.isRotate = true;
		// After one frame the facing has turned only part of the way toward wayPointRotation[0],
		// (10, 0, 0). After three seconds its x reaches 1 to two decimal places.
		Engine.Frame();
		Assert.InRange(level.path.transform.forward.x, 0.1f, 0.9f);
		Engine.Run(3f);
		Assert.Equal(1f, level.path.transform.forward.x, 2);
	}

	[Fact]
	public void PlayerFollowsThePathsPositionAndItsFacingOnlyWhenFaceForward()
	{
		level.path.transform.position = new Vector3(2f, 0f, 3f);
		level.path.transform.forward = new Vector3(1f, 0f, 0f);
		Engine.Frame();
		Assert.Equal(2f, player.transform.position.x);
		Assert.Equal(1f, player.transform.forward.x, 3);
		// With faceForward off, the player keeps its +x facing when the path turns back to +z.
		player.gameObject.GetComponent<FollowTransform>().faceForward = false;
		level.path.transform.forward = new Vector3(0f, 0f, 1f);
		Engine.Frame();
		Assert.Equal(1f, player.transform.forward.x, 3);
	}

	[Fact]
	public void BulletHidesWhatItStrikesAndExplodesForThreeSeconds()
	{
		level.shell.OnCollisionEnter(new Collision { gameObject = level.crate });
		GameObject explosion = GameObject.Find("Explosion(Clone)");
		Assert.False(level.crate.activeSelf);
		Assert.False(level.shell.am.gameObject.activeSelf);
		// A second hit, on the Apache, hides the Apache as well.
		level.shell.OnCollisionEnter(new Collision { gameObject = level.apache });
		Assert.False(level.apache.activeSelf);
		// 2.9 s, then 0.2 s more, bracket the explosion's three seconds.
		Engine.Run(2.9f);
		Assert.True(explosion);
		Engine.Run(0.2f);
		Assert.False(explosion);
	}

	[Fact]
	public void HeliFollowerCopiesTheSpawnedApacheOnly()
	{
		// The Apache built with the level is moved and the heli camera stays at y = 0; only the
		// spawned Apache(Clone) at y = 20 moves the camera.
		level.apache.transform.position = new Vector3(0f, 5f, 0f);
		Engine.Frame();
		Assert.Equal(0f, level.heliCamera.transform.position.y);
		UnityEngine.Object.Instantiate(level.apache, new Vector3(5f, 20f, 5f), Quaternion.LookRotation(new Vector3(1f, 0f, 0f), Vector3.up));
		Engine.Frame();
		Assert.Equal(20f, level.heliCamera.transform.position.y);
		Assert.Equal(1f, level.heliCamera.transform.forward.x, 3);
	}
}
