/*
 * Swaps the material's main texture every 0.05 seconds, cycling forever through the first three
 * entries of textures.
 */
using UnityEngine;
using System.Collections;

public class ShockPlane : MonoBehaviour
{
		public Texture[] textures;
	
		void Start ()
		{
				StartCoroutine (CycleTextures ());
		}
	
		void Update ()
		{
		}

		IEnumerator CycleTextures ()
		{
				int i = 0;
				while (true) {
						renderer.material.mainTexture = textures [i];
						yield return new WaitForSeconds (0.05f);
						i = i == 2 ? 0 : i + 1;
				}
		}
}
