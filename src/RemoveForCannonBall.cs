/*
 * Destroys this object on any trigger contact except the four named objects below, with no
 * contacts registering during its first 0.1 seconds.
 */
using UnityEngine;
using System.Collections;

public class RemoveForCannonBall : MonoBehaviour {
	// Use this for initialization
	IEnumerator Start () {
		collider.enabled = false;
		yield return new WaitForSeconds (0.1f);
		collider.enabled =  true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider col)
	{
		// Names must match exactly, so an object renamed or cloned under another name destroys
		// this object.
		if(col.gameObject.name == "CANON_MISSLE(Clone)" || col.gameObject.name == "cannon" ||col.gameObject.name == "grass_canonbase" ||col.gameObject.name =="coin")
		{
			return;
		}
		Destroy (this.gameObject);
	}
}
