/*
 * Slides the platform back and forth between its parent's Start and End children with a ping-pong
 * tween. It parents any char-tagged object that touches it, so that object rides along.
 */
using UnityEngine;

public class SlidingPlatform : MonoBehaviour
{
		Vector3 startPos, endPos;
		public float speed = 1f;

		void Start ()
		{
				startPos = transform.parent.FindChild ("Start").localPosition;
				endPos = transform.parent.FindChild ("End").localPosition;
	
				transform.localPosition = startPos;
				
				TweenPosition.Begin (gameObject, speed, endPos).style=UITweener.Style.PingPong;
	
		}

		void Update ()
		{
		}
	
		void OnCollisionEnter (Collision col)
		{
				if (col.gameObject.tag == "char") {
						col.transform.parent = transform;
				}
		}
	
		void OnCollisionExit (Collision col)
		{
				if (col.gameObject.tag == "char") {
						// Clearing the parent puts the character back at the scene root.
						col.transform.parent = null;
				}
		}
}
