/*
 * Runs a three-step tutorial overlay. One second after start it shows step 0 by sliding a
 * character up, fading in a dark backdrop and enabling that step's objects, and it hides the
 * current step when a ray from a click or touch hits an object named "OK". Showing a step nearly
 * freezes game time and hiding one restores it. Closing step 0 schedules step 1 two seconds later,
 * and D3TripUIController.ShowLevelEnd starts step 2.
 */
using UnityEngine;
using System.Collections;

public class D3TripTutorial : MonoBehaviour {
	public GameObject[] tut1;
	public GameObject[] tut2;
	public GameObject[] tut3;
	/// <summary>
	/// Step most recently passed to ActivateTut; Update hides this step when OK is pressed.
	/// </summary>
	private int tutIndex;
	public GameObject black;
	public GameObject dayi;
	public GameObject bubble;
	public GameObject OK;
	/// <summary>
	/// Both colours are white and differ only in alpha, so tweening between them fades a widget in
	/// or out without tinting it.
	/// </summary>
	private Color blackVisible = new Color(1,1,1,1);
	private Color blackHidden = new Color(1,1,1,0);
	private Camera cam;
	private Vector3 dayiVisible;
	private Vector3 dayiHidden;
	private bool useMouse;

	private void Awake(){
		cam = GameObject.Find("Camera").camera;
		dayiVisible = dayi.transform.localPosition;
		// The editor-placed position is captured before moving the character 300 units down, so
		// ActivateTut can tween it back there.
		dayiHidden = dayiVisible + Vector3.down * 300f;
		dayi.transform.localPosition = dayiHidden;
		bubble.SetActive(false);
		OK.GetComponent<UIWidget>().color = blackHidden;
		black.GetComponent<UIWidget>().color = blackHidden;
		black.collider.enabled = false;
		bubble.SetActive(false);
		Activate(tut1,false);
		Activate(tut2,false);
		Activate(tut3,false);
	}

	private IEnumerator Start(){
		yield return new WaitForSeconds(1f);
		StartCoroutine(ActivateTut(0,true));
	}

	void Update ()  
	{
		if (useMouse) {
			if ( Input.GetMouseButtonUp(0) ) {
				Ray rcast = cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(rcast, out hit)) {
					if (hit.transform.name == "OK") {
						StartCoroutine(ActivateTut(tutIndex,false));
					}
				}
			}
		}
		else {
			if (Input.touches.Length > 0) {
				Touch t = Input.touches[0];
				if (t.phase == TouchPhase.Began) {
					Ray rcast = cam.ScreenPointToRay(t.position);
					RaycastHit hit;
					if (Physics.Raycast(rcast, out hit)) {
						if (hit.transform.name == "OK") {
							StartCoroutine(ActivateTut(tutIndex,false));
						}
					}
				}
			}
		}
	}
		
	public IEnumerator ActivateTut(int index, bool active){
		tutIndex = index;
		if (active) {
			// A scale of 0.0001 rather than 0 keeps scaled time running, so
			// WaitForSeconds(0.00005f) below still ends after about 0.00005 / 0.0001 = 0.5 real
			// seconds while gameplay is effectively frozen.
			Time.timeScale = 0.0001f;
			StartCoroutine(AnimationExtensions.Play(dayi.animation, "idle"));
		}
		if (active) {
			TweenColor.Begin(black,0.5f,blackVisible).method = UITweener.Method.EaseInOut;
			TweenPosition.Begin(dayi,0.5f,dayiVisible).method = UITweener.Method.EaseInOut;
			yield return new WaitForSeconds(0.00005f);
			black.collider.enabled = true;
			bubble.SetActive(true);
		}
		else {
			bubble.SetActive(false);
			TweenPosition.Begin(dayi,0.5f,dayiHidden).method = UITweener.Method.EaseInOut;
			TweenColor.Begin(black,0.5f,blackHidden).method = UITweener.Method.EaseInOut;
			TweenColor.Begin(OK,0.5f,blackHidden).method = UITweener.Method.EaseInOut;
		}

		// An index outside 0 to 2 toggles no group, but the backdrop, character and bubble are
		// still shown or hidden above.
		switch(index){
			case 0:
				Activate(tut1,active);
				break;
			case 1:
				Activate(tut2,active);
				break;
			case 2:
				Activate(tut3,active);
				break;
		}

		if (!active) {
			// Time scale is still 0.0001 here, so this wait also lasts about half a real second
			// before the collider goes off and normal speed returns.
			yield return new WaitForSeconds(0.00005f);
			black.collider.enabled = false;
			Time.timeScale = 1f;
			// Only closing step 0 chains to the next step; this wait runs at normal speed.
			if (tutIndex == 0) {
				yield return new WaitForSeconds(2f);
				StartCoroutine(ActivateTut(1,true));
			}
		}
		else {
			yield return new WaitForSeconds(0.00005f);
			TweenColor.Begin(OK,0.5f,blackVisible).method = UITweener.Method.EaseInOut;
		}
	}

	private void Activate(GameObject[] goes, bool active){
		foreach(GameObject go in goes){
			go.SetActive(active);
		}
	}
		

}
