/*
 * Each frame, moves this object onto a target transform's position and, when faceForward is set,
 * also copies the target's forward direction.
 */
using System;
using UnityEngine;

[Serializable]
public class FollowTransform : MonoBehaviour
{
	public virtual void Start()
	{
		thisTransform = transform;
	}

	public virtual void Update()
	{
		thisTransform.position = targetTransform.position;
		if (faceForward)
		{
			thisTransform.forward = targetTransform.forward;
		}
	}

	public virtual void Main()
	{
	}

	public Transform targetTransform;

	public bool faceForward;

	private Transform thisTransform;
}
