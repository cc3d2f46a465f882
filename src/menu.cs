/*
 * Draws the title screen with immediate-mode GUI on a 1280x800 layout scaled to the screen, and
 * keeps the music and sound toggles in PlayerPrefs as "True" or "False". The static flags isQuit
 * and isPlay switch between the main buttons and a quit dialog. Pressing play shows a notice if
 * the gyroscope is off; otherwise it shows a loading image and loads scene 1 after five seconds.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class menu : MonoBehaviour
{
	public menu()
	{
		native_width = 1280f;
		native_height = 800f;
	}

	public virtual void Start()
	{
		// Normalises each setting so that anything other than "False", including a missing key,
		// becomes "True", and later checks only see these two strings.
		if (PlayerPrefs.GetString("MusicOn") == "False")
		{
			PlayerPrefs.SetString("MusicOn", "False");
			PlayerPrefs.Save();
		}
		else
		{
			PlayerPrefs.SetString("MusicOn", "True");
			PlayerPrefs.Save();
		}
		if (PlayerPrefs.GetString("SoundOn") == "False")
		{
			PlayerPrefs.SetString("SoundOn", "False");
			PlayerPrefs.Save();
		}
		else
		{
			PlayerPrefs.SetString("SoundOn", "True");
			PlayerPrefs.Save();
		}
		// Static flags outlive scene loads, so they are reset here to start every visit on the
		// main buttons.
		menu.isPlay = false;
		menu.showtex = false;
		isBgshow = false;
		AdsManager.SharedObject().ShowBanner();
	}

	public virtual void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			menu.isQuit = !menu.isQuit;
		}
		// The music object follows the stored setting, so a toggle pressed in OnGUI takes effect
		// on the next Update.
		if (PlayerPrefs.GetString("MusicOn") == "True")
		{
			MenuAudio.gameObject.SetActive(true);
		}
		if (PlayerPrefs.GetString("MusicOn") == "False")
		{
			MenuAudio.gameObject.SetActive(false);
		}
	}

	public virtual void OnGUI()
	{
		// Maps the layout to the screen; on a 1920x1200 screen both factors are 1.5, so a rect at
		// x 1120 draws at x 1680.
		float scaleX = Screen.width / native_width;
		float scaleY = Screen.height / native_height;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scaleX, scaleY, 1f));
		// This flag starts true and is static, so the interstitial is requested on the first menu
		// draw of the run only.
		if (menu.showInterstitalOnce)
		{
			AdsManager.SharedObject().ShowInterstitialAd();
			menu.showInterstitalOnce = false;
		}
		GUI.skin = mySkin;
		GUI.DrawTexture(new Rect(251f, 120f, 777f, 356f), texTitle);
		// Main buttons appear only when the quit dialog, play and the gyro notice are all
		// inactive; otherwise the quit texture and its two buttons are drawn.
		if (!menu.isQuit && !menu.isPlay && !isBgshow)
		{
			// Each toggle draws one button styled for the current value, and a click stores the
			// opposite value.
			if (PlayerPrefs.GetString("MusicOn") == "True")
			{
				if (GUI.Button(new Rect(1120f, 680f, 130f, 99f), string.Empty, mySkin.customStyles[7]))
				{
					PlayerPrefs.SetString("MusicOn", "False");
					PlayerPrefs.Save();
				}
			}
			else if (GUI.Button(new Rect(1120f, 680f, 130f, 99f), string.Empty, mySkin.customStyles[8]))
			{
				PlayerPrefs.SetString("MusicOn", "True");
				PlayerPrefs.Save();
			}
			if (PlayerPrefs.GetString("SoundOn") == "True")
			{
				if (GUI.Button(new Rect(960f, 680f, 130f, 99f), string.Empty, mySkin.customStyles[9]))
				{
					PlayerPrefs.SetString("SoundOn", "False");
					PlayerPrefs.Save();
				}
			}
			else if (GUI.Button(new Rect(960f, 680f, 130f, 99f), string.Empty, mySkin.customStyles[10]))
			{
				PlayerPrefs.SetString("SoundOn", "True");
				PlayerPrefs.Save();
			}
			if (GUI.Button(new Rect(20f, 650f, 173f, 131f), string.Empty, mySkin.customStyles[6]))
			{
				menu.isPlay = true;
				AdsManager.SharedObject().HideBanner();
			}
			if (GUI.Button(new Rect(800f, 680f, 130f, 99f), string.Empty, mySkin.customStyles[11]))
			{
				Application.OpenURL("https://play.google.com/store/apps/developer?id=Calnobex+Games");
			}
		}
		else
		{
			GUI.DrawTexture(new Rect(0f, 0f, native_width, native_height), texQuit);
			if (GUI.Button(new Rect(476f, 500f, 144f, 83f), string.Empty, mySkin.customStyles[1]))
			{
				Application.Quit();
			}
			if (GUI.Button(new Rect(660f, 500f, 144f, 83f), string.Empty, mySkin.customStyles[2]))
			{
				menu.isQuit = false;
			}
		}
		if (menu.isPlay)
		{
			// Without an enabled gyroscope, play is blocked by a black overlay whose OK button
			// returns to the main buttons.
			if (!Input.gyro.enabled)
			{
				isBgshow = true;
				if (isBgshow)
				{
					GUI.DrawTexture(new Rect(0f, 0f, native_width, native_height), blackimage);
					if (GUI.Button(new Rect(530f, 650f, 220f, 128f), okTex, mySkin.customStyles[0]))
					{
						menu.isPlay = false;
						isBgshow = false;
					}
				}
			}
			else
			{
				// With a gyroscope, the loading image is drawn and LoadLevel is scheduled five
				// seconds later.
				GUI.DrawTexture(new Rect(0f, 0f, native_width, native_height), screenBg);
				Invoke("LoadLevel", 5f);
				StartCoroutine_Auto(Load());
			}
		}
	}

	public virtual void LoadLevel()
	{
		Application.LoadLevel(1);
	}

	public virtual IEnumerator Load()
	{
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator();
		yield return new WaitForSeconds(0f);
	}

	public virtual void Main()
	{
	}

	private bool isPause;

	private float native_width;

	private float native_height;

	private Texture helpBtn;

	private Texture helpText;

	private Texture startBtn;

	private Texture instructionBG;

	private Texture backText;

	private Texture musicOnText;

	private Texture musicOffText;

	private Texture texShare;

	private Texture texApp;

	private Texture texSoundOn;

	private Texture texSoundOff;

	public Texture texTitle;

	public Texture texBG;

	public Texture texQuit;

	private Texture texTryMe;

	public Texture screenBg;

	[NonSerialized]
	public static bool isQuit;

	public GUISkin mySkin;

	[NonSerialized]
	public static bool isPlay;

	public GameObject MenuAudio;

	public bool isBgshow;

	[NonSerialized]
	public static bool showtex;

	public Texture blackimage;

	public Texture okTex;

	[NonSerialized]
	public static bool showInterstitalOnce = true;
}
