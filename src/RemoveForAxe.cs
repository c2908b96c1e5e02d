/*
 * Destroys this object when something on layer 14 or 16 enters its trigger, after a 0.7-second
 * startup delay.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class RemoveForAxe : MonoBehaviour {
	IEnumerator Start () {
		// Starting disabled means no trigger events fire until the delay ends.
		collider.enabled = false;
		yield return new WaitForSeconds (0.7f);
		collider.enabled =  true;
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.layer == 14 || col.gameObject.layer == 16)
		{
			Destroy(this.gameObject);
		}
	}
	
}
