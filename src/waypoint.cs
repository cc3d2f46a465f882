/*
 * Moves this object between waypoints once the enemy AI reports a cleared checkpoint. OnGUI
 * consumes that flag, pauses player raycasts and shows a next-level texture for six seconds. After
 * four seconds it plays the clip for the current index and advances the index. Four seconds after
 * that, raycasts resume. While isRotate is set, LateUpdate eases the rotation toward the point at
 * wayPointRotation[i - 1].
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class waypoint : MonoBehaviour
{
	public waypoint()
	{
		// The index starts at 1, so clip names begin at Waypoint1 and the look-at target is
		// element 0.
		i = 1;
	}

	public virtual void Start()
	{
		texNextLevel = (Resources.Load("texNextLevel", typeof(Texture)) as Texture);
	}

	public virtual void LateUpdate()
	{
		if (isRotate)
		{
			Quaternion targetRotation = Quaternion.LookRotation(wayPointRotation[i - 1] - transform.position, Vector3.up);
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 2f);
		}
	}

	public virtual void OnGUI()
	{
		GUI.skin = guiSkin;
		if (CharacterEnemyAI.isCheckPointsClear)
		{
			isClear = true;
			PlayerRotation.isSnipper = false;
			CharacterEnemyAI.isCheckPointsClear = false;
			PlayerRotation.stopraycast = true;
			isNextPointActive = true;
			StartCoroutine_Auto(wait());
			if (PlayerRotation.isPause)
			{
				animation.Stop();
			}
		}
		if (isClear)
		{
			GUI.DrawTexture(new Rect(Screen.width * 0.57f, Screen.height * 0.3f, Screen.height * 0.583f, Screen.height * 0.096f), texNextLevel);
			StartCoroutine_Auto(clearWait());
		}
	}

	public virtual IEnumerator wait()
	{
		yield return new WaitForSeconds(4f);
		animation.Play("Waypoint" + i);
		isRotate = false;
		i++;
		Invoke("raycastfunx", 4f);
	}

	public virtual void raycastfunx()
	{
		PlayerRotation.stopraycast = false;
	}

	public virtual IEnumerator clearWait()
	{
		yield return new WaitForSeconds(6f);
		isClear = false;
	}

	public virtual void Main()
	{
		guiSkin.customStyles[0].fontSize = (int)(Screen.height * 0.035f);
	}

	private int i;

	[NonSerialized]
	public static bool isNextPointActive;

	public PlayerRotation SPlayerRotation;

	public Vector3[] wayPointRotation;

	public bool isClear;

	private Texture texNextLevel;

	public bool isRotate;

	public GUISkin guiSkin;

	public Camera cam1;
}
