/*
 * Draws the "mor-mantar" gizmo icon at the platform's position in the editor Scene view.
 */
using UnityEngine;

public class PlatformDrawGizmo : MonoBehaviour {

	void OnDrawGizmos(){
		Gizmos.DrawIcon ( transform.position, "mor-mantar", true );
	}
}
