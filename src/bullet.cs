/*
 * On any collision, this hides the object it hit and the am object, then spawns the explosion
 * prefab at its own pose and destroys that explosion after three seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class bullet : MonoBehaviour
{
	public virtual void Update()
	{
	}

	public virtual void OnCollisionEnter(Collision collision)
	{
		// Objects tagged Container get the same handling as every other object.
		if (collision.gameObject.tag == "Container")
		{
			collision.gameObject.SetActive(false);
			am.gameObject.SetActive(false);
			GameObject explosion = Instantiate(prefebExplosion, transform.position, transform.rotation) as GameObject;
			Destroy(explosion, 3f);
		}
		else
		{
			collision.gameObject.SetActive(false);
			am.gameObject.SetActive(false);
			GameObject explosion = Instantiate(prefebExplosion, transform.position, transform.rotation) as GameObject;
			Destroy(explosion, 3f);
		}
	}

	public virtual void Main()
	{
	}

	public Transform am;

	public GameObject prefebExplosion;
}
