using System;
using UnityEngine;

[Serializable]
public class CharacterEnemyAI : MonoBehaviour
{
	public virtual void Start()
	{
		CharacterEnemyAI.liveEnemies++;
	}

	/// <summary>
	/// The checkpoint is clear once its last enemy is gone; waypoint.OnGUI reads and clears the flag.
	/// </summary>
	public virtual void OnDestroy()
	{
		CharacterEnemyAI.liveEnemies--;
		if (CharacterEnemyAI.liveEnemies == 0)
		{
			CharacterEnemyAI.isCheckPointsClear = true;
		}
	}

	[NonSerialized]
	public static bool isCheckPointsClear;

	private static int liveEnemies;
}
