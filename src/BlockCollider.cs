/*
 * Sets the character's isBlocked flag while this trigger overlaps a collider on layer 16, and
 * clears it on any other entry or exit.
 */
using UnityEngine;

public class BlockCollider:MonoBehaviour
{
		PlatformCharacter character;
	
		void Start ()
		{
				character = GameObject.Find ("Char(Clone)").GetComponent<PlatformCharacter> ();
		}

		void Update ()
		{
		}

		void OnTriggerEnter (Collider col)
		{
				if (col.gameObject.layer == 16) {					
						character.isBlocked = true;
				} else {
						character.isBlocked = false;
				}
		}
		
		void OnTriggerExit (Collider col)
		{
				character.isBlocked = false;
		}

}
