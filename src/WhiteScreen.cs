/*
 * Fades this renderer's material between transparent and opaque white in a coroutine, enabling the
 * renderer before a fade-in and disabling it after a fade-out.
 */
using UnityEngine;
using System.Collections;

public class WhiteScreen : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	public void EnableWhite(float time){
		StartCoroutine(Animate(time, true));
	}
	
	IEnumerator Animate(float time, bool show){
		
		Color c = Color.white;
		float iter = 1f;
		
		if(show == true){
			c.a = 0f;	
		}
		else{
			c.a = 1f;	
			iter = -1f;
		}
		
		// The frame count comes from the current frame's delta: 0.5 s at 0.02 s per frame gives 25
		// steps of 0.04 alpha, while a zero time jumps straight to the final alpha.
		float step = time/Time.deltaTime;
		
		if(step == 0f){
			if(show == true){
				renderer.enabled = true;
				c.a = 1f;
			}
			else{
				renderer.enabled = false;
				c.a = 0f;
			}
			renderer.material.color = c;	
		}
		else{
			if(show == true){
				renderer.enabled = true;	
			}
			float update = iter/step;
			for(int i = 0; i < step; i++){
				c.a += update;
				renderer.material.color = c;
				yield return new WaitForEndOfFrame();
			}
			if(show == false){
				renderer.enabled = false;	
			}
		}
	}
	
	public void DisableWhite(float time){
		StartCoroutine(Animate(time, false));
	}
}
