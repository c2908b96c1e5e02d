/*
 * When a layer-15 collider enters the trigger, the coin reports one eat to the UI controller,
 * disables its collider, plays its clip, then moves onto and shrinks into that object over 0.2
 * seconds before despawning to the pool; OnEnable clears the guard so a pooled coin can be eaten
 * again.
 */
using UnityEngine;
using System.Collections;

public class TripCoin : MonoBehaviour {

	public AudioClip[] sounds;
	bool isTriggered;
	
	D3TripPool pool;
	D3TripUIController uiController;
	
	void Start () {
		uiController = GameObject.Find("UI Controller").GetComponent<D3TripUIController>();
		pool = GameObject.Find("Pool").GetComponent<D3TripPool>();	
		// Integer Random.Range excludes its maximum, so only the first three clips can be picked.
		audio.clip = sounds[Random.Range(0, 3)];	
	}
	
	void OnEnable(){
		isTriggered = false;
	}
	
	void OnTriggerEnter(Collider col){
		if(col.gameObject.layer == 15){
			StartCoroutine(Eaten(col.gameObject));	
		}
	}
	
	IEnumerator Eaten(GameObject go){
		if(!isTriggered){
			isTriggered = true;
			uiController.mantarEaten();
			GetComponent<Collider>().enabled = false;
			GetComponent<AudioSource>().Play();
			yield return new WaitForFixedUpdate();
			TweenPosition.Begin(gameObject, 0.2f, go.transform.position);
			TweenScale.Begin(gameObject, 0.2f, Vector3.zero);
			yield return new WaitForSeconds(0.2f);
			pool.DeSpawnMushroom(gameObject);
			isTriggered = false;
		}
	}
}
