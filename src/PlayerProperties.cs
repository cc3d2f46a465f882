using System;
using UnityEngine;

[Serializable]
public class PlayerProperties : MonoBehaviour
{
	/// <summary>
	/// Shows only the model of the gun saved as SelectedGun (PlayerRotation's WEAPON_ numbers), the
	/// machine gun when none was saved.
	/// </summary>
	public virtual void loadPlayerProperties()
	{
		int selectedGun = PlayerPrefs.GetInt("SelectedGun", 2);
		GunTT.SetActive(selectedGun == 1);
		GunMachine.SetActive(selectedGun == 2);
		RL.SetActive(selectedGun == 3);
	}

	public GameObject GunTT;

	public GameObject GunMachine;

	public GameObject RL;

	public float playerHealth;
}
