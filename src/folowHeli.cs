/*
 * Each frame, if an object with the fixed searched name exists, copies its position and rotation
 * onto this object; otherwise this object stays where it is.
 */
using System;
using UnityEngine;

[Serializable]
public class folowHeli : MonoBehaviour
{
	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		if (GameObject.Find("Apache(Clone)"))
		{
			targetHeli = GameObject.Find("Apache(Clone)");
			transform.position = targetHeli.transform.position;
			transform.rotation = targetHeli.transform.rotation;
		}
	}

	public virtual void Main()
	{
	}

	private GameObject targetHeli;
}
