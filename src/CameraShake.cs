/*
 * Plays a 1.5-second camera shake with a vignette flash and a sound, and repeats it until
 * StopShake is called. StartShake starts DoEffect by name. DoEffect records the rotation, resets
 * the intensity and launches Shake and ShowVignette. StopShake clears willShake and stops DoEffect
 * by name, but a Shake already running keeps going until its intensity runs out.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour
{
		private float ShakeDecay;
		private float ShakeIntensity;
		private Quaternion OriginalRot;
		UIWidget vignette;
		bool willShake;
		
		void Start ()
		{
				vignette = GameObject.Find ("vignette").GetComponent<UIWidget> ();	
				vignette.color = new Color (1, 1, 1, 0);
		}
	
		void Update ()
		{
		}

		public void StartShake ()
		{
				// willShake stays true for the whole running loop, so a second call does nothing
				// while a shake is active.
				if (!willShake) {
						StartCoroutine ("DoEffect");
				}
		}
	
		public void StopShake ()
		{
				willShake = false;
				StopCoroutine ("DoEffect");
		}
	
		IEnumerator DoEffect ()
		{

				if (!willShake) {
						willShake = true;
						OriginalRot = transform.rotation;
						ShakeIntensity = .04f;
						ShakeDecay = 0.005f;
						StartCoroutine (Shake ());
						StartCoroutine (ShowVignette ());
						audio.Play ();
						
						yield return new WaitForSeconds (1.5f);
						// If the flag is still set, StopShake was not called during the wait.
						// Clearing it lets the restarted DoEffect pass its own guard and begin the
						// next round.
						if (willShake) {
								willShake = false;
								StartCoroutine ("DoEffect");
						}	
				}
		}
	
		IEnumerator ShowVignette ()
		{
				float amount = .1f;
				int f = 5;
				Color c = new Color (1, 1, 1, 0);
				// Alpha rises by 0.1 five times to about 0.5 over 0.125 s, holds for 0.05 s, then
				// falls back the same way.
				for (int i = 0; i < f; i++) {
						c.a += amount;
						vignette.color = c;
						yield return new WaitForSeconds (.025f);
				}
		
				yield return new WaitForSeconds (.05f);
		
				for (int i = 0; i < f; i++) {
						c.a -= amount;
						vignette.color = c;
						yield return new WaitForSeconds (.025f);
				}
		}
		
		IEnumerator Shake ()
		{
				// Intensity 0.04 drops by 0.005 every 0.05 s, which gives about eight jitter
				// steps, roughly 0.4 s. Each quaternion component is offset by at most 0.008 at
				// the start.
				while (ShakeIntensity > 0f) {
						transform.rotation = new Quaternion (OriginalRot.x + Random.Range (-ShakeIntensity, ShakeIntensity) * 0.2f,
                        OriginalRot.y + Random.Range (-ShakeIntensity, ShakeIntensity) * 0.2f,
                        OriginalRot.z + Random.Range (-ShakeIntensity, ShakeIntensity) * 0.2f,
                        OriginalRot.w + Random.Range (-ShakeIntensity, ShakeIntensity) * 0.2f);
					     
					     ShakeIntensity -= ShakeDecay;
						
						yield return new WaitForSeconds (.05f);
				}
				transform.rotation = OriginalRot;
		}
}
