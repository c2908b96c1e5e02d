/*
 * Runs the HUD and end-of-day screen for a trip run, reading and writing progress kept on the
 * GameManager found in Start. Start fills three mission rows and the level ring from saved state
 * and may request a top banner ad; receivedAdEvent then shifts the top panels down by the banner
 * height. During play, Update turns clicks on named buttons into pause, scene loads or the next
 * day, and turns other presses into jumps. mantarEaten counts pickups and can complete a mission,
 * which ShowMissionComplete and SetTemp display. ShowLevelEnd awards mushrooms, records, level
 * progress and replacement missions in a timed sequence, and GoToPlatform slides the screen away
 * with HideLevelEnd before loading the next scene.
 */
using UnityEngine;
using System.Collections;

public class D3TripUIController : UIController {
	private GameObject loading;
	private Camera cam;
	private D3TripCharacter character;
	private UISprite pauseIcon;
	private GameObject homeButton;
	private GameObject totalMushroomCount;
	private UILabel totalMantar;
	private GameObject greenMushroomCount;
	private GameObject greenMushroomIcon;
	private UILabel greenMantar;
	private UILabel mantarCount;
	private UILabel dayText;
	public int collectedMantar;
	/// <summary>
	/// Mushrooms added per pickup in mantarEaten; Start raises it to 2 when gm.CheckHolyTrip() is
	/// true.
	/// </summary>
	private int mushIncrease = 1;
	private GameObject tempMission;
	private UILabel tempMissionText;
	/// <summary>
	/// Local positions between which ShowMissionComplete slides the mission-complete banner.
	/// </summary>
	private Vector3 tempHidden = new Vector3(0f, 250f, -5f);
	private Vector3 tempVisible = new Vector3(0f, -20f, -5f);
	/// <summary>
	/// True while the banner is animating, so overlapping ShowMissionComplete calls wait instead of
	/// fighting over the same banner.
	/// </summary>
	private bool tempPlaying;
	public bool isTut;
	private GameManager gm;

	public GameObject levelBar;
	public GameObject levelInfo;
	public GameObject levelUp;
	public GameObject missions;
	public GameObject nextDay;

	private Material circleBarMaterial;

	private WhiteScreen whiteScreen;

	private GameObject levelSound;
	private GameObject liquidSound;
	private GameObject positiveSound;
	private GameObject recordSound;

	private GameObject collectedRecord;
	private GameObject metersRecord;

	private GameObject newCostume;

	private string androidBannerKey = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
	private string iosBannerKey = "YOUR_IOS_BANNER_AD_UNIT_ID";

	public float completeTime;
	private bool adRecieved;
	#region Native


	#region Events

	void receivedAdEvent()
	{
		// The flag limits the panel shift to the first received ad even if the event fires again.
		// A reported height of 0 falls back to 50 units.
		if (!adRecieved) {
			adRecieved = true;
			float height = AdMobAndroid.getAdViewHeight();
			if (height == 0)
				height = 50f;
			GameObject.Find("PanelTL").transform.localPosition += Vector3.down * height;
			GameObject.Find("PanelTL2").transform.localPosition += Vector3.down * height;
			GameObject.Find("PanelTR").transform.localPosition += Vector3.down * height;
			GameObject.Find("PanelTR2").transform.localPosition += Vector3.down * height;
			GameObject.Find("PanelTop").transform.localPosition += Vector3.down * height;
		}
	}
	void failedToReceiveAdEvent( string error )
	{
		Debug.Log( "failed : " + error );
	}
	#endregion
	#endregion

	string DayText(int dayCount) {
		// gm.lang[12] is a template whose "[X]" is replaced by the day number, e.g. dayCount 4
		// puts "4" in its place.
		string text = gm.lang[12];
		text = text.Replace("[X]", "" + dayCount);
		return text;
	}
	private static string pubId = "YOUR_PUBLISHER_ID";
	private void Awake(){
		loading = GameObject.Find("Loading");
		loading.guiTexture.enabled = false;
		levelSound = transform.Find("levelSound").gameObject;
		liquidSound = transform.Find("liquidSound").gameObject;
		positiveSound = transform.Find("positiveSound").gameObject;
		recordSound = transform.Find("recordSound").gameObject;

		// GameObject.Find does not return inactive objects, so the record badges are found while
		// still active, kept as references, and only then hidden for ShowLevelEnd to reactivate.
		collectedRecord = GameObject.Find("collected-record");
		collectedRecord.SetActive(false);
		metersRecord = GameObject.Find("meters-record");
		metersRecord.SetActive(false);
	}

	void OnDisable() {
		// Removes the banner and the two handlers that Start adds under the same banner-status and
		// ads-removed settings.
		if (WebSettings.admobBannerStatus == 1 && gm.AdsRemoved == 0) {
			AdMob.destroyBanner();
			AdMob.receivedAdEvent -= receivedAdEvent;
			AdMob.failedToReceiveAdEvent -= failedToReceiveAdEvent;
		}
	}
	// Use this for initialization
	private void Start () {
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		// Row N is addressed as "mission-N-holder" with N = i + 1. A done mission shows label 11
		// and the finished background; an unfinished counted one shows temp and "OF number", e.g.
		// "3" and "OF 10"; any other hides both counters.
		for (int i=0; i<3; i++) {
			missions.transform.Find("mission-"+(i+1)+"-holder/text").GetComponent<UILabel>().text = gm.GetMissionText(i);
			if (gm.activeMissionsDone[i] == 1) {
				missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().text = gm.lang[11];
				missions.transform.Find("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().enabled = false;
				missions.transform.Find("mission-"+(i+1)+"-holder/bg").GetComponent<UISprite>().spriteName = "finished-bg";
			}
			else {
				if (gm.activeMissions[i].hasTemp == 1) {
					missions.transform.Find("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().text = "OF " + gm.activeMissions[i].number;
					missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().text = "" + gm.activeMissions[i].temp;
				}
				else {
					missions.transform.Find("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().enabled = false;
					missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().enabled = false;
				}
			}
		}

		// gm.Level goes up by one per finished mission and three make a displayed level. Level 7
		// shows 7 / 3 + 1 = 3, and its remainder 1 sets _Cutoff to 1 - 0.33 = 0.67; a lower cutoff
		// shows a fuller ring.
		levelBar.transform.Find("level-count").GetComponent<UILabel>().text = "" + (gm.Level / 3 + 1);
		circleBarMaterial = levelBar.transform.Find("circle-bar").GetComponent<UIWidget>().material;
		circleBarMaterial.SetFloat("_Cutoff", 1f - (gm.Level % 3) * 0.33f);
	
		character = GameObject.Find("Char").GetComponent<D3TripCharacter>();
		collectedMantar = 0;
		tempMission = GameObject.Find("temp-mission");
		tempMission.transform.localPosition = tempHidden;
		tempMissionText = GameObject.Find("temp-mission-text").GetComponent<UILabel>();
		mantarCount = GameObject.Find("mantar-count").GetComponent<UILabel>();
		mantarCount.text = collectedMantar.ToString();
		dayText = GameObject.Find("day-text").GetComponent<UILabel>();
		dayText.text = DayText(gm.GameDay);
		dayText.gameObject.SetActive(false);
		cam = GameObject.Find("Camera").camera;
		whiteScreen = GameObject.Find("WhiteScreen").GetComponent<WhiteScreen>();
		pauseIcon = GameObject.Find("pause-icon").GetComponent<UISprite>();
		pauseIcon.spriteName = "pause-icon";
		totalMushroomCount = GameObject.Find("total-mushrooms-bg");
		totalMantar = GameObject.Find("total-mushrooms").GetComponent<UILabel>();
		totalMantar.text = gm.TotalMushrooms.ToString();
		totalMantar.gameObject.SetActive(false);
		totalMushroomCount.SetActive(false);

		greenMushroomCount = GameObject.Find("green-mushrooms-bg");
		greenMushroomIcon = GameObject.Find("green-mushrooms-icon");
		greenMushroomIcon.SetActive(false);
		greenMantar = GameObject.Find("green-mushrooms").GetComponent<UILabel>();
		greenMantar.text = gm.GreenMushrooms.ToString();
		greenMantar.gameObject.SetActive(false);
		greenMushroomCount.SetActive(false);

		// Found before hiding for the same reason as the record badges; TogglePauseMenu shows it
		// again.
		homeButton = GameObject.Find("home-button");
		homeButton.SetActive(false);
		if (!isTut) {
			newCostume = GameObject.Find("newCostume");
			newCostume.SetActive(false);
		}
		if (gm.CheckHolyTrip()) {
			mushIncrease = 2;
		}

		completeTime = Time.time;

		// The tutorial run never requests a banner.
		if (WebSettings.admobBannerStatus == 1 && gm.AdsRemoved == 0 && !isTut) {
			AdMob.receivedAdEvent += receivedAdEvent;
			AdMob.failedToReceiveAdEvent += failedToReceiveAdEvent;
			AdMob.createBanner(iosBannerKey, androidBannerKey, AdMobBanner.SMART_BANNER, AdMobLocation.TopLeft);
		}

	}
	
	public override IEnumerator ShowMissionComplete(int index, ActiveMission am){
		// While a banner is showing, this call waits 0.1 s, starts a fresh copy of itself and
		// ends, so queued completions keep polling and whichever checks first after tempPlaying
		// clears plays next.
		if (tempPlaying) {
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(ShowMissionComplete(index,am));
			yield break;
		}
		tempPlaying = true;
		tempMissionText.text = gm.GetMissionText(index);
		TweenPosition.Begin(tempMission,0.3f,tempVisible).method = UITweener.Method.EaseInOut;
		tempMission.audio.Play();
		// The banner slides in over 0.3 s, particles start at 0.4 s and it stays 2 s more; the row
		// is marked finished only after the banner has slid out.
		yield return new WaitForSeconds(0.4f);
		tempMission.transform.Find("temp-particle").particleSystem.Play();
		yield return new WaitForSeconds(2f);
		TweenPosition.Begin(tempMission,0.3f,tempHidden).method = UITweener.Method.EaseInOut;
		yield return new WaitForSeconds(0.5f);
		missions.transform.Find("mission-"+(index+1)+"-holder/tmp-count").GetComponent<UILabel>().SetLocalText(11);
		missions.transform.Find("mission-"+(index+1)+"-holder/count").GetComponent<UILabel>().enabled = false;
		missions.transform.Find("mission-"+(index+1)+"-holder/bg").GetComponent<UISprite>().spriteName = "finished-bg";
		tempPlaying = false;
	}

	public override void SetTemp(int index) {
		// Finished missions keep their finished row; only unfinished ones get their counters
		// refreshed.
		if (gm.activeMissions[index].hasDone == 1) {
			return;
		}
		if (gm.activeMissions[index].hasTemp == 1) {
			missions.transform.Find("mission-"+(index+1)+"-holder/count").GetComponent<UILabel>().text = "OF " + gm.activeMissions[index].number;
			missions.transform.Find("mission-"+(index+1)+"-holder/tmp-count").GetComponent<UILabel>().text = "" + gm.activeMissions[index].temp;
		}
		else {
			missions.transform.Find("mission-"+(index+1)+"-holder/count").GetComponent<UILabel>().enabled = false;
			missions.transform.Find("mission-"+(index+1)+"-holder/tmp-count").GetComponent<UILabel>().enabled = false;
		}
	}

	// Update is called once per frame
	private void Update () {
		// A release over any collider counts as a button press and returns early, so that frame
		// never also jumps. Hits on colliders with other names do nothing.
		if ( Input.GetMouseButtonUp(0) ) {
			Ray rcast = cam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast(rcast, out hit)) {
				string name = hit.transform.name;
				if (name == "pause-button") {
					TogglePauseMenu();
				}
				else if (name == "home-button") {
					// Arguments are scene build indices: 1 from the home button, 4 from the shop
					// button, and 2 in GoToPlatform.
					StartCoroutine(LoadLevel(1));
				}
				else if (name == "next-button") {
					StartCoroutine(GoToPlatform());
				}
				else if (name == "shop-button") {
					StartCoroutine(LoadLevel(4));
				}
			}
			return;
		}
			// A jump needs a press that hits no collider, so a press on a button, or on the
			// tutorial backdrop while its collider is on, does not jump.
			if (Input.GetMouseButtonDown(0) || Input.GetButton("Jump")) {
				if (character.canJump) {
					Ray rcast = cam.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;
				
					if (!Physics.Raycast(rcast, out hit)) {
						character.Jump();
					}
				}
			}
		if (Input.GetKeyDown(KeyCode.Escape)) {
			TogglePauseMenu();
		}
	}

	private void HideOtherUI(){
		GameObject.Find("PanelTR").SetActive(false);
		GameObject.Find("PanelTL").SetActive(false);
		GameObject.Find("PanelBL").SetActive(false);
	}

	public IEnumerator ShowLevelEnd() {
		if (!isTut) {
			// The tutorial run leaves GameDay unchanged, so its bonus below uses the current day.
			gm.GameDay++;
			gm.googleAnalytics.LogScreen("Trip End Day " + gm.GameDay);
		}
		else
			gm.googleAnalytics.LogScreen("Trip Tutorial End");
		if (gm.GameDay > gm.DayRecord)
			gm.DayRecord = gm.GameDay;
		circleBarMaterial.color = Color.white;
		yield return new WaitForSeconds(0.1f);
		HideOtherUI();
		for (int i=0; i<3; i++) {
			if (gm.activeMissions[i].hasTemp == 1) {
				missions.transform.Find("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().text = "OF " + gm.activeMissions[i].number;
				missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().text = "" + gm.activeMissions[i].temp;
			}
			else {
				missions.transform.Find("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().enabled = false;
				missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().enabled = false;
			}

			missions.transform.Find("mission-"+(i+1)+"-holder/bg").GetComponent<UISprite>().spriteName = "active-bg";
		}
		// GameDay has already been advanced here. With GameDay 6 and 40 collected, modifier is (6
		// - 1) / 5 = 1, bonus is 40 and 80 is added; with GameDay 2 and 13 collected, 13 * 0.2 =
		// 2.6 rounds to 3.
		float modifier = (gm.GameDay - 1) / 5f;
		int bonus = Mathf.RoundToInt(collectedMantar * modifier);
		int calculated = collectedMantar + bonus;
		levelInfo.transform.Find("collected-count").GetComponent<UILabel>().text = collectedMantar.ToString();
		// In the tutorial the bonus is still added to the total, but the day-bonus label is not
		// set.
		if (!isTut)
			levelInfo.transform.Find("day-bonus").GetComponent<UILabel>().text = bonus.ToString();
		gm.TotalMushrooms += calculated;
		gm.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Coin").SetEventAction("Collect").SetEventLabel("Trip day " + gm.GameDay).SetEventValue(calculated));
		levelInfo.transform.Find("trip-meter-count").GetComponent<UILabel>().text = character.meters + " M";
		yield return new WaitForSeconds(1f);
		TweenPosition.Begin(missions,0.3f,Vector3.zero).method = UITweener.Method.EaseOut;
		TweenPosition.Begin(levelInfo,0.3f,Vector3.zero).method = UITweener.Method.EaseOut;
		TweenPosition.Begin(levelBar,0.3f,Vector3.zero).method = UITweener.Method.EaseOut;
		yield return new WaitForSeconds(1f);
		// Each record is checked against the stored best before it is replaced; a new record's
		// badge appears at scale 2 and shrinks to 1 with a sound.
		if (character.meters > gm.MetersRecord) {
			gm.MetersRecord = character.meters;
			metersRecord.transform.localScale = new Vector3(2f,2f,2f);
			metersRecord.SetActive(true);
			TweenScale.Begin(metersRecord,0.3f,Vector3.one).method = UITweener.Method.EaseOut;
			recordSound.audio.Play();
			yield return new WaitForSeconds(0.8f);
		}
		if (collectedMantar > gm.MushroomRecord) {
			gm.MushroomRecord = collectedMantar;
			collectedRecord.transform.localScale = new Vector3(2f,2f,2f);
			collectedRecord.SetActive(true);
			TweenScale.Begin(collectedRecord,0.3f,Vector3.one).method = UITweener.Method.EaseOut;
			recordSound.audio.Play();
			yield return new WaitForSeconds(0.8f);
		}
		if (isTut) {
			// ActivateTut sets Time.timeScale to 0.0001, so the scaled waits below practically
			// stall until OK closes the step and time is restored.
			StartCoroutine(GameObject.Find("Tutorial").GetComponent<D3TripTutorial>().ActivateTut(2,true));
		}
		// Each done mission adds one to gm.Level and animates the ring by lowering _Cutoff 0.01
		// every 0.015 s. Going from Level 3 to 4, cutOff falls from 1 to just under 0.67; going
		// from 5 to 6, it falls from 0.34 past 0, filling the ring for a level-up.
		for (int i=0; i<3; i++) {
			if (gm.activeMissionsDone[i] == 1) {
				yield return new WaitForSeconds(0.2f);
				missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().enabled = true;
				missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().SetLocalText(11);
				missions.transform.Find("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().enabled = false;
				missions.transform.Find("mission-"+(i+1)+"-holder/bg").GetComponent<UISprite>().spriteName = "finished-bg";
				GameObject p = missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").gameObject;
				missions.transform.Find("mission-"+(i+1)+"-holder/level-end-star-particle").particleSystem.Play();
				positiveSound.audio.Play();
				TweenScale.Begin(p,0.3f,p.transform.localScale * 1.5f);
				yield return new WaitForSeconds(0.3f);
				TweenScale.Begin(p,0.3f,p.transform.localScale * 0.66f);
				yield return new WaitForSeconds(0.8f);
				gm.Level ++;
				if (gm.Level % 3 == 0) {
					float emptiness = 0f;
					float cutOff = 1f - 0.33f * ((gm.Level - 1) % 3);
					liquidSound.audio.Play();
					while (cutOff >= emptiness ) {
						cutOff -= 0.01f;
						circleBarMaterial.SetFloat("_Cutoff",cutOff);
						yield return new WaitForSeconds(0.015f);
					}
					// The gift rounds down to a multiple of 50: at Level 6, 6 / 3 = 2, so 200 + 2
					// * 2 * 35 = 340, minus 340 % 50 = 40 gives 300.
					int gift = 200 + ((gm.Level / 3) * (gm.Level / 3) * 35);
					gift -= gift % 50;
					levelUp.transform.Find("gift-count").GetComponent<UILabel>().text = gift.ToString();
					TweenColor.Begin(levelBar.transform.Find("circle-bar").gameObject,1f,Color.green);
					yield return new WaitForSeconds(1.5f);
					levelBar.transform.Find("level-count").GetComponent<UILabel>().text = (gm.Level / 3 + 1) + "";
					TweenPosition.Begin(levelUp,0.3f,Vector3.zero).method = UITweener.Method.EaseOut;
					yield return new WaitForSeconds(0.5f);
					levelUp.transform.Find("level-end-mushroom-particle").particleSystem.Play();
					levelSound.audio.Play();
					gm.TotalMushrooms += gift;
					// Each entry of costumeRequiredLevels equal to the new displayed level flags a
					// costume purchase; if several match, the last index is kept.
					for (int j=0; j<gm.costumeRequiredLevels.Length; j++) {
						if (gm.Level / 3 + 1 == gm.costumeRequiredLevels[j]) {
							if (!isTut)
								newCostume.SetActive(true);
							gm.BuyCostume = true;
							gm.CostumeIndex = j;
						}
					}
				}
				else {
					circleBarMaterial.color = Color.white;
					float emptiness = 1f - 0.33f * (gm.Level % 3);
					float cutOff = 1f - 0.33f * ((gm.Level - 1) % 3);
					liquidSound.audio.Play();
					while (cutOff >= emptiness ) {
						cutOff -= 0.01f;
						circleBarMaterial.SetFloat("_Cutoff",cutOff);
						yield return new WaitForSeconds(0.015f);
					}
				}
			}
		}
		// Replacement missions are fetched only after all level progress has played. Each finished
		// row collapses to y scale 0, is refilled from the new mission and GetMissionText, and
		// grows back.
		for (int i=0; i<3; i++) {
			if (gm.activeMissionsDone[i] == 1) {
				ActiveMission am = gm.GetNewForCompleted(i);
				TweenScale.Begin(missions.transform.Find("mission-"+(i+1)+"-holder").gameObject,0.3f,new Vector3(1f,0f,1f)).method = UITweener.Method.EaseInOut;
				yield return new WaitForSeconds(0.3f);
				missions.transform.Find("mission-"+(i+1)+"-holder/text").GetComponent<UILabel>().text = gm.GetMissionText(i);
				missions.transform.Find("mission-"+(i+1)+"-holder/bg").GetComponent<UISprite>().spriteName = "active-bg";
				if (am.hasTemp == 1) {
					missions.transform.Find("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().enabled= true;
					missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().enabled = true;
					missions.transform.Find("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().text = "OF " + am.number;
					missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().text = "" + am.temp;
				}
				else {
					missions.transform.Find("mission-"+(i+1)+"-holder/count").GetComponent<UILabel>().enabled = false;
					missions.transform.Find("mission-"+(i+1)+"-holder/tmp-count").GetComponent<UILabel>().enabled = false;
				}
				TweenScale.Begin(missions.transform.Find("mission-"+(i+1)+"-holder").gameObject,0.3f,new Vector3(1f,1f,1f)).method = UITweener.Method.EaseInOut;
				yield return new WaitForSeconds(0.3f);
			}
		}
		yield return new WaitForSeconds(0.5f);
		TweenPosition.Begin(nextDay,0.5f,Vector3.zero).method = UITweener.Method.EaseOut;
	}

	public void HideLevelEnd() {
		// Returns each end-screen panel to an off-screen position; ShowLevelEnd and
		// TogglePauseMenu bring them in by tweening to Vector3.zero.
		TweenPosition.Begin(missions,0.5f,new Vector3(0f,-500f,0f)).method = UITweener.Method.EaseOut;
		TweenPosition.Begin(levelInfo,0.5f,new Vector3(0f,350f,0f)).method = UITweener.Method.EaseOut;
		TweenPosition.Begin(levelBar,0.5f,new Vector3(0f,500f,0f)).method = UITweener.Method.EaseOut;
		TweenPosition.Begin(levelUp,0.5f,new Vector3(0f,-500f,0f)).method = UITweener.Method.EaseOut;
		TweenPosition.Begin(nextDay,0.5f,new Vector3(0f,500f,0f)).method = UITweener.Method.EaseOut;
	}

	private void TogglePauseMenu() {
		// The pause icon's sprite name is the pause state, with "pause-icon" meaning running.
		// Time.timeScale 0 stops scaled waits and physics until resumed.
		bool pause = pauseIcon.spriteName == "pause-icon";
		if (pause) {
			pauseIcon.spriteName = "play-icon";
			Time.timeScale = 0;
			TweenPosition.Begin(missions,0.3f,Vector3.zero).method = UITweener.Method.EaseOut;
			homeButton.SetActive(true);
			dayText.gameObject.SetActive(true);
			totalMushroomCount.SetActive(true);
			totalMantar.text = gm.TotalMushrooms.ToString();
			totalMantar.gameObject.SetActive(true);

			greenMushroomCount.SetActive(true);
			greenMantar.text = gm.GreenMushrooms.ToString();
			greenMantar.gameObject.SetActive(true);
			greenMushroomIcon.SetActive(true);
		}
		else {
			pauseIcon.spriteName = "pause-icon";
			Time.timeScale = 1;
			TweenPosition.Begin(missions,0.3f,Vector3.up * -500).method = UITweener.Method.EaseIn;
			homeButton.SetActive(false);
			dayText.gameObject.SetActive(false);
			totalMushroomCount.SetActive(false);
			totalMantar.gameObject.SetActive(false);
			greenMushroomCount.SetActive(false);
			greenMantar.gameObject.SetActive(false);
			greenMushroomIcon.SetActive(false);
		}
	}

	private IEnumerator LoadLevel(int lvl) {
		// Normal time comes first: after pausing, the timeScale is 0, and the WaitForSeconds calls
		// below would never finish.
		Time.timeScale = 1;
		// Hides the UI, fades to white over 0.2 s, then shows the loading texture before the async
		// load starts.
		GameObject.Find("UI Root (2D)").SetActive(false);
		yield return new WaitForSeconds(0.1f);
		whiteScreen.EnableWhite(0.2f);
		yield return new WaitForSeconds(0.2f);
		loading.guiTexture.enabled = true;
		AsyncOperation async = Application.LoadLevelAsync(lvl);
		async.allowSceneActivation = false;
		while (async.isDone) {
			yield return new WaitForEndOfFrame();
		}
		async.allowSceneActivation = true;
	}

	public IEnumerator GoToPlatform() {
		// The end screen slides out over 0.5 s within the 0.75 s wait, then a 0.3 s white fade
		// runs before scene 2 loads.
		yield return new WaitForEndOfFrame();
		HideLevelEnd();
		yield return new WaitForSeconds(0.75f);
		whiteScreen.EnableWhite(0.3f);
		yield return new WaitForSeconds(0.3f);
		loading.guiTexture.enabled = true;
		AsyncOperation asy = Application.LoadLevelAsync(2);
		asy.allowSceneActivation = false;
		while(asy.isDone) {
			yield return new WaitForEndOfFrame();
		}
		asy.allowSceneActivation = true;

	}

	public void mantarEaten() {
		collectedMantar += mushIncrease;
		// Mission type 1 is the one tied to pickups; FindMissionIndex returns -1 when none is
		// active, and the count check is skipped.
		int missionIndex = gm.FindMissionIndex(1);
		if (missionIndex != -1) {
			ActiveMission m = gm.GetActiveMission(missionIndex);
			if (collectedMantar >= m.number) {
				gm.CompleteMission(1);
			}
		}
		mantarCount.text = collectedMantar.ToString();
	}

}
