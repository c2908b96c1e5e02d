/*
 * Hides its Thunder child at start. When a collider tagged char enters its trigger, it starts the
 * ThunderAparkat coroutine.
 */
using UnityEngine;
using System.Collections;

public class ShockPot : MonoBehaviour
{
		private GameObject thunder;
	
		void Start ()
		{
				thunder = transform.FindChild ("Thunder").gameObject;
				thunder.SetActive (false);
		}
	
		void Update ()
		{
		
		}
	
		void OnTriggerEnter (Collider other)
		{
				string t = other.gameObject.tag;
		
				if (t == "char") {
						StartCoroutine (ThunderAparkat ());
				}
		}
	
		IEnumerator ThunderAparkat ()
		{
				
				yield return new WaitForSeconds (0f);
		}
}
