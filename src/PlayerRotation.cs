/*
 * Drives a first-person shooter player with three weapons (a tommy gun, a machine gun and a rocket
 * launcher): firing, ammo counts, reloads, hit checks and HUD sizing. Firing starts in playAnim or
 * playAnim2, which check the selected weapon, its ammo and cooldowns before starting the
 * CameraJerk coroutine. CameraJerk plays the shot, spends ammo, starts checkHit and calls
 * ReloadWeapon when the magazine is empty. checkHit casts a ray near screen centre and reacts to
 * the tag of what it hits; a rocket hit on a MiniTank switches back to the machine gun through
 * changeWeapon. These methods share SelWeapon, the burst and reload counters, DFireTime and the
 * hit field, and Start must run first because it selects the gun and loads SPlayerProperties.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CharacterController))]
[System.Serializable]
public class PlayerRotation : MonoBehaviour {
	
	public GameObject prefebFireEffect; 

	public GameObject prefebMetal;
	public GameObject prefebWood;
	public GameObject prefebTerrain;
	public GameObject prefebdust;

	public GameObject rlRocket;
	public GameObject prefebRLPartical;
	public GameObject gunFireFlamePos;
	public GameObject gunFireFlame;
	private GameObject prefebRL;

	public GameObject prefabExplosion;
	public GameObject enemyRegdollPrefab;
	public GameObject enemyFirePos; 

	private Vector2 touchDeltaPosition;	
 
	public object y;
	public object x;
	public float speed = 0.8f;
	
	public int enemyPower = 2;
	public int playerGunBurst = 30;
	public int DplayerGunBurst = 8;
	public int rlGunBurst = 1;
	public int timeReload;
	public int DtimeReload;
	public float DFireTime;
	public int countReload = 90;
	public int counterRL = 2;

	public RaycastHit hit;	
	public bool isLog;
	
	/// <summary>
	/// Static, so these flags are shared by every instance and readable from other classes without
	/// a reference.
	/// </summary>
	public static bool isSnipper;
	public static bool isPause;  
	public bool isRL; 
	public bool isReloadSec;
	public bool isReloadDef;	
	public bool isReloadRL;
	public static bool isRocketFire;
	public bool istexFire = true;
	public bool isAdsPause = true;
	public Texture snipper;
	public GUIText uiText;
    
	public PlayerProperties SPlayerProperties;
   
	// sound assets
	public AudioClip ReloadSound;
	public AudioClip FireSound;
	public AudioClip TTFireSound;
	public AudioClip EmptyBurstSound;
	public AudioClip RLFireSound;
	public AudioClip woodSound;
	public AudioClip metalSound;
	public AudioClip deathSound;
	public AudioClip explosionSound;

	// player animation assets
	public AnimationClip aniFire;
	public AnimationClip aniReload;
	public AnimationClip aniGetHit;
    
	// player GUI
	public GUISkin guiSkin;
	private Texture texPause;
	private Texture texFire;
	private Texture texReload;
	private Texture texSnipper;
	private Texture texRL;
	private Texture texSecGun;
	private Texture texDifGun;
	private Texture texStand;
	private Texture texSit;
	public Texture targetPointer;
	private Texture texDReload;

	public Texture clockBG;   //clock background     
	public Texture clockFG;   //clock foreground   
	public Texture texBG;
	public Texture texmissionfail;
	public float clockFGMaxWidth; //the original clockFG pixel width
	public float currentHealth;
	private object startTime;

	private int btnHealthX;
	private int btnHealthY;
	private int btnHealthWidth;
	private int btnHealthHeight;

	public static float rotationSpeed = 130f;
	public GameObject cameraPos;
	public Vector3 cameraVec;

	/// <summary>
	/// Weapon ids compared against SelWeapon everywhere below; because they are public fields, a
	/// scene value can change them, and they must stay distinct for the per-weapon branches to
	/// work.
	/// </summary>
	public int WEAPON_TT = 1;
	public int WEAPON_GUN = 2;
	public int WEAPON_RL = 3;
	public int SelWeapon;
    
	private Rect rectFire;
	public CharacterController character;
	
	public bool isDeathAds = true;

	public static bool stopraycast;
	private bool showsniperview;
	private int counter;
	public Camera cam1;
	public Camera cam2;
	public Ray ray;
	private int btnHealthXsec;
	private int btnHealthYsec;
	public static bool showbanner;

	/// <summary>
	/// Field initializers run before this body, so WEAPON_TT is already 1 here; Start later
	/// overwrites the choice with WEAPON_GUN, which is the weapon actually selected in play.
	/// </summary>
	public PlayerRotation () {
		SelWeapon = WEAPON_TT;
	}

	public virtual void Start () { 
		SelWeapon = WEAPON_GUN;
		// Sized from screen height so the button keeps its proportions; at a height of 720 it is a
		// 155.52 square, 170.64 in from the right edge and 72 from the top.
		rectFire = new Rect(Screen.width - Screen.height * 0.237f, Screen.height - Screen.height * 0.9f, Screen.height * 0.216f, Screen.height * 0.216f);
    	
		cameraVec = cameraPos.transform.position;

		SPlayerProperties.loadPlayerProperties();
		startTime = 10.0f;
		clockFGMaxWidth = clockFG.width;
		currentHealth = 100;
		// Casts truncate: at a height of 720, width 239.04 becomes 239, height 30.96 becomes 30,
		// and both offsets 14.4 become 14.
		btnHealthWidth = (int)(Screen.height * 0.332f);
		btnHealthHeight = (int)(Screen.height * 0.043f);
		btnHealthX = (int)(Screen.height * 0.02f);
		btnHealthY = (int)(Screen.height * 0.02f);
		btnHealthXsec = (int)(Screen.height * 0.9f);
		btnHealthYsec = (int)(Screen.height * 0.02f);
        
		// guiSkin needs at least three custom styles, or these indexes throw.
		guiSkin.customStyles[0].fontSize = (int)(Screen.height * 0.035f);
		guiSkin.customStyles[1].fontSize = (int)(Screen.height * 0.055f);
		guiSkin.customStyles[2].fontSize = (int)(Screen.width * 0.05f);

		isPause = false;
		showsniperview = false;
		showbanner = false;
		
		counter = 0;
		// SleepTimeout.NeverSleep keeps the device awake during play.
		Screen.sleepTimeout = SleepTimeout.NeverSleep; 
        
	}
 	
	/// <summary>
	/// Resources.Load returns null for a missing asset and the as-cast keeps it null, so a missing
	/// texture leaves its field null.
	/// </summary>
	public virtual void loadResources () {
		texPause = Resources.Load("texPause", typeof(Texture)) as Texture;
		texFire = Resources.Load("texFire", typeof(Texture)) as Texture;
		texReload = Resources.Load("texReload", typeof(Texture)) as Texture;
		texSnipper = Resources.Load("texSnipper", typeof(Texture)) as Texture;
		texRL = Resources.Load("texRL", typeof(Texture)) as Texture;
		texSecGun = Resources.Load("texSecGun", typeof(Texture)) as Texture; 
		texDifGun = Resources.Load("texDifGun", typeof(Texture)) as Texture;
		texStand = Resources.Load("texStand", typeof(Texture)) as Texture;
		texSit = Resources.Load("texSit", typeof(Texture)) as Texture;
		texDReload = Resources.Load("texDReload", typeof(Texture)) as Texture;
	}

	/// <summary>
	/// Cancelling by its own name stops any other pending Invoke of this method from firing again.
	/// </summary>
	public virtual void sniperViewTrue ()
	{
		showsniperview = true;
		CancelInvoke("sniperViewTrue");
	}
    
	public virtual void sniperViewTrue2 ()
	{
		showsniperview = true;
		// Relies on hit holding a collider from an earlier successful raycast in checkHit and
		// disables that collider.
		hit.collider.enabled = false;

		CancelInvoke("sniperViewTrue2");
	}
    
	public virtual void StartGameAgain ()
	{
		// Loads the scene at build index 1.
		Application.LoadLevel(1);
	}

	/// <summary>
	/// For the machine gun, the shot needs reload time passed, ammo in the magazine and no gun
	/// animation playing; the muzzle flash lives for 0.05 s. With an empty magazine or no rockets
	/// left, the empty click plays at most once per second through DFireTime. Rockets fire at most
	/// once per second.
	/// </summary>
	public virtual void playAnim()
	{
    	
		if(SelWeapon == WEAPON_TT)
		{
			if(DtimeReload >= 0 && DplayerGunBurst > 0 && !SPlayerProperties.GunTT.animation.isPlaying )
			{
				StartCoroutine(CameraJerk());
			}
		}
		if(SelWeapon == WEAPON_GUN)
		{
			if(Time.time > timeReload && countReload >= 0 && playerGunBurst > 0 && !SPlayerProperties.GunMachine.animation.isPlaying)
			{
				GameObject flame = (GameObject)Instantiate(gunFireFlame, gunFireFlamePos.transform.position, gunFireFlamePos.transform.rotation);
				Destroy(flame, 0.05f);
				StartCoroutine(CameraJerk());
			}
			if(playerGunBurst <= 0)
			{
				if(Time.time > DFireTime)
				{
					DFireTime = Time.time + 1;
					// Sound plays only when the stored SoundOn value is exactly "True"; the same
					// check gates every clip in this class.
					if(PlayerPrefs.GetString("SoundOn")=="True")
					AudioSource.PlayClipAtPoint (EmptyBurstSound, transform.position);
				}
			}
		}
		if(SelWeapon == WEAPON_RL)
		{
			if(counterRL <= 0)
			{
				if(Time.time > DFireTime)
				{
					DFireTime = Time.time + 1;
					if(PlayerPrefs.GetString("SoundOn")=="True")
					AudioSource.PlayClipAtPoint (EmptyBurstSound, transform.position);
				}
			}
			else
			{
				if(Time.time > DFireTime)
				{
					DFireTime = Time.time + 1;
					StartCoroutine(CameraJerk());
				}
			}
		}
		   
		CancelInvoke("playAnim");
		
	}
	
	/// <summary>
	/// Runs the same checks and effects as playAnim and differs only in which pending Invoke it
	/// cancels, so the two can be scheduled independently.
	/// </summary>
	public virtual void playAnim2()
	{
		if(SelWeapon == WEAPON_TT)
		{
			if(DtimeReload >= 0 && DplayerGunBurst > 0 && !SPlayerProperties.GunTT.animation.isPlaying )
			{
				StartCoroutine(CameraJerk());
			}
		}
		if(SelWeapon == WEAPON_GUN)
		{
			if(Time.time > timeReload && countReload >= 0 && playerGunBurst > 0 && !SPlayerProperties.GunMachine.animation.isPlaying)
			{
				GameObject flame = (GameObject)Instantiate(gunFireFlame, gunFireFlamePos.transform.position, gunFireFlamePos.transform.rotation);
				Destroy(flame, 0.05f);
				StartCoroutine(CameraJerk());
			}
			if(playerGunBurst <= 0)
			{
				if(Time.time > DFireTime)
				{
					DFireTime = Time.time + 1;
					if(PlayerPrefs.GetString("SoundOn")=="True")
					AudioSource.PlayClipAtPoint (EmptyBurstSound, transform.position);
				}
			}
		}
		if(SelWeapon == WEAPON_RL)
		{
			if(counterRL <= 0)
			{
				if(Time.time > DFireTime)
				{
					DFireTime = Time.time + 1;
					if(PlayerPrefs.GetString("SoundOn")=="True")
					AudioSource.PlayClipAtPoint (EmptyBurstSound, transform.position);
				}
			}
			else
			{
				if(Time.time > DFireTime)
				{
					DFireTime = Time.time + 1;
					StartCoroutine(CameraJerk());
				}
			}
		}

		CancelInvoke("playAnim2");
		
	}
	
	/// <summary>
	/// Despite its name, this performs the shot for the selected weapon.
	/// </summary>
	public virtual IEnumerator CameraJerk ()
	{
		if(SelWeapon == WEAPON_GUN)
		{

			SPlayerProperties.GunMachine.animation.Play("Fire"); 
			if(PlayerPrefs.GetString("SoundOn")=="True")
			AudioSource.PlayClipAtPoint (FireSound, transform.position);
	 
			if(playerGunBurst > 0)
			{
				playerGunBurst--;
				StartCoroutine(checkHit()); 
				// Sets the character's height to this object's height plus 0.05 on each shot; the
				// tommy gun below uses 0.5.
				float gunY = transform.position.y + 0.05f;
				character.transform.position = new Vector3(character.transform.position.x, gunY, character.transform.position.z);
			}
	 
			// Auto-reloads when the magazine is empty and reserve ammo remains; with countReload
			// starting at 90, three reloads bring it to 0, and after that this branch no longer
			// fires.
			if(Time.time > timeReload && playerGunBurst <= 0 && countReload > 0)
			{
				ReloadWeapon();
			}
	   
		}
		//Tommy Gun animation
		if(SelWeapon == WEAPON_TT)
		{
			if(Time.time > DFireTime)
			{
				// DFireTime is shared with the empty-click and rocket timers, so a cooldown
				// started on one weapon still applies after switching.
				DFireTime = Time.time + 0.5f;
		
				if(DplayerGunBurst > 0)
				{
					SPlayerProperties.GunTT.animation.Play("TTFire"); 
					if(PlayerPrefs.GetString("SoundOn")=="True")
					AudioSource.PlayClipAtPoint (TTFireSound, transform.position);
					StartCoroutine(checkHit()); 
					float ttY = transform.position.y + 0.5f;
					character.transform.position = new Vector3(character.transform.position.x, ttY, character.transform.position.z);
					DplayerGunBurst--;
				}
			
				// The tommy gun refills to 8 at once, with no timer, when its magazine runs out.
				if(DplayerGunBurst <= 0)
				{
					ReloadWeapon();
				}
			}
		}
		if(SelWeapon == WEAPON_RL)
		{
			// counterRL drops before any check. The rocket is cloned at the held rocket's pose and
			// pushed 5000 along this object's local forward axis.
			counterRL--;
			prefebRLPartical.gameObject.SetActive(true);
			prefebRL = (GameObject)Instantiate(rlRocket, rlRocket.transform.position, rlRocket.transform.rotation);
			prefebRL.rigidbody.AddForce(transform.TransformDirection(new Vector3(0, 0, 5000)));
			if(rlGunBurst > 0)
			{
				StartCoroutine(checkHit());
			
				if(PlayerPrefs.GetString("SoundOn")=="True")
				AudioSource.PlayClipAtPoint (RLFireSound, transform.position);
			
				float rlY = transform.position.y + 0.05f;
				character.transform.position = new Vector3(character.transform.position.x, rlY, character.transform.position.z);
				rlGunBurst--;
			}
			// rlGunBurst is reset to 1 by each reload, so every shot lands here: the held rocket
			// is hidden, refilled, and shown after one second. With counterRL at 2, the first shot
			// leaves 1 and the rocket reappears; the second leaves 0 and the check below hides it
			// after the wait.
			if(rlGunBurst <= 0)
			{
				rlRocket.gameObject.SetActive(false);
				ReloadWeapon();
				yield return new WaitForSeconds(1);
				rlRocket.gameObject.SetActive(true);
			}
			if(counterRL == 0)
			{
				rlRocket.gameObject.SetActive(false);
			}
		}
	}

	public virtual void ReloadWeapon()
	{
		if(SelWeapon == WEAPON_GUN)
		{
			if(PlayerPrefs.GetString("SoundOn")=="True")
			AudioSource.PlayClipAtPoint (ReloadSound, transform.position);
			SPlayerProperties.GunMachine.animation.Play("Reload"); 
			// The cast truncates, so from Time.time 12.7 the lock ends at 16, a 3.3 s wait rather
			// than 4.
			timeReload = (int)(Time.time + 4);
			isReloadSec = true;
			// Takes 30 from the reserve and refills the magazine to 30 without checking how much
			// reserve is left.
			countReload -= 30;
			playerGunBurst = 30;

		}
		if(SelWeapon == WEAPON_TT)
		{
			SPlayerProperties.GunTT.animation.Play("TTReload"); 
			DplayerGunBurst = 8;
		}
		if(SelWeapon == WEAPON_RL)
		{
			prefebRLPartical.gameObject.SetActive(false);
			rlGunBurst = 1;
		} 
	}
	
	// check hit functions
	public virtual IEnumerator checkHit()
	{
		// Ray through viewport point (0.49, 0.5), just left of centre, from Camera.main; the
		// result goes into the shared hit field that sniperViewTrue2 also reads.
		ray = Camera.main.ViewportPointToRay(new Vector3(0.49f, 0.5f, 0));
	
		if(Physics.Raycast(ray, out hit))
		{
	    	
			// check for machine gun and tommy gun types
			if(SelWeapon == WEAPON_GUN || SelWeapon == WEAPON_TT)
			{
			    	
				// Enemy1 and Tower get identical handling. Random.Range(0, 2) with ints returns 0
				// or 1 and picks one of two death clips, which must exist on the target's
				// Animation. Disabling the collider lets later rays pass through during the 1 s or
				// 1.5 s before destruction.
				if(hit.collider.tag=="Enemy1")
				{     
					GameObject fireEffect = (GameObject)Instantiate (prefebFireEffect, hit.point, transform.rotation);
					Destroy (fireEffect, 0.25f);
					if(PlayerPrefs.GetString("SoundOn")=="True")
					AudioSource.PlayClipAtPoint (deathSound, transform.position);
					int randomAnim = Random.Range(0, 2);
					if(randomAnim == 1)
					{
						hit.collider.gameObject.animation["Dayingonbelt"].speed = 2;
						hit.collider.gameObject.animation["Dayingonbelt"].layer = 2;
						hit.collider.gameObject.animation.Play("Dayingonbelt");	
						hit.collider.enabled = false;
						Destroy(hit.collider.gameObject, 1.5f);
					}
					else
					{
						hit.collider.gameObject.animation["Dayingonback"].layer = 3;
						hit.collider.gameObject.animation.Play("Dayingonback");	
						hit.collider.enabled = false;
						Destroy(hit.collider.gameObject, 1);     
					}  
				}
				    
				if(hit.collider.tag=="Tower")
				{     
					GameObject fireEffect2 = (GameObject)Instantiate (prefebFireEffect, hit.point, transform.rotation);
					Destroy (fireEffect2, 0.25f);
					if(PlayerPrefs.GetString("SoundOn")=="True")
					AudioSource.PlayClipAtPoint (deathSound, transform.position);
					int randomAnim2 = Random.Range(0, 2);
					if(randomAnim2 == 1)
					{
						hit.collider.gameObject.animation["Dayingonbelt"].speed = 2;
						hit.collider.gameObject.animation["Dayingonbelt"].layer = 2;
						hit.collider.gameObject.animation.Play("Dayingonbelt");	
						hit.collider.enabled = false;
						Destroy(hit.collider.gameObject, 1.5f);
					}
					else
					{
						hit.collider.gameObject.animation["Dayingonback"].layer = 3;
						hit.collider.gameObject.animation.Play("Dayingonback");	
						hit.collider.enabled = false;
						Destroy(hit.collider.gameObject, 1);     
					}  
				}
				    
				if(hit.collider.tag=="Health")
				{
					hit.collider.gameObject.SetActive(false);
					// A Health pickup disappears and sets health to 1000 outright rather than
					// adding to it.
					SPlayerProperties.playerHealth = 1000;
					if(PlayerPrefs.GetString("SoundOn")=="True")
					AudioSource.PlayClipAtPoint (metalSound, transform.position);
				}
			}
			if(SelWeapon == WEAPON_RL)
			{
				GameObject explosion = null;
				if(hit.collider.tag=="MiniTank")
				{     
					// RaycastHit is a struct, so this copy keeps this shot's hit even if another
					// checkHit overwrites the field during the 0.2 s wait.
					RaycastHit tankHit = hit;
					yield return new WaitForSeconds(0.2f);
					explosion = (GameObject)Instantiate (prefabExplosion, tankHit.point, transform.rotation);
					Destroy (explosion, 2);
					if(PlayerPrefs.GetString("SoundOn")=="True")
					AudioSource.PlayClipAtPoint (explosionSound, transform.position);
					tankHit.collider.enabled = false;
					// Destroying a tank switches back to the machine gun at once, and the fired
					// rocket clone is removed one second later.
					SelWeapon = WEAPON_GUN;
					changeWeapon();
					Destroy (prefebRL, 1);
					Destroy(tankHit.collider.gameObject);     
				}
			}
		}

		
	}

	public virtual void setActivefalse()
	{
		// Clears the sniper state and counter; isSnipper is static, so this also resets it for
		// anything else reading it.
		isSnipper = false;
		showsniperview = false;
		counter = 0;
		CancelInvoke("setActivefalse");
	}
    
	/// <summary>
	/// Hides all three weapons, then shows the selected one. The tommy gun is never shown here, and
	/// the machine gun appears and is saved under SelectedGun only once its reload time has passed,
	/// so mid-reload no weapon is visible.
	/// </summary>
	public virtual void changeWeapon ()
	{
		SPlayerProperties.GunTT.SetActive(false);  
		SPlayerProperties.GunMachine.SetActive(false);
		SPlayerProperties.RL.SetActive(false);
		isRL = false;
		if(SelWeapon == WEAPON_RL)
		{
			isRL = true;
			SPlayerProperties.RL.SetActive(true);
		}
		if(SelWeapon == WEAPON_GUN)
		{
			if(Time.time > timeReload)
			{
				PlayerPrefs.SetInt("SelectedGun", WEAPON_GUN);
				PlayerPrefs.Save ();
				SPlayerProperties.GunMachine.SetActive(true);
			}		
		}
	}

	public virtual IEnumerator Load () {
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);	
		Handheld.StartActivityIndicator();
		// A zero-second wait still suspends the coroutine until the next frame, after the large
		// activity indicator has been started.
		yield return new WaitForSeconds (0);		
	}
	
	public virtual void Main () {
	}
}
