/*
 * Runs a treasure vault that the character opens with a key. Its trigger marks the character as
 * present, and the OpenVault coroutine plays the door animation, rolls a random prize, flies the
 * prize toward the camera and then hides it. Awake records the rest poses of the prizes and door
 * before Start deactivates the prizes, and OnEnable uses those poses to reset the vault when the
 * object is enabled again. The isCharSeen flag, kept by the trigger callbacks, gates OpenVault,
 * and GameManager mission counters 12 and 11 advance on entering and on opening.
 */
using UnityEngine;
using System.Collections;

public class PlatformVault : MonoBehaviour {
	#region Fields

	public bool isTut;

	//private
	private GameObject pill;
	private GameObject coffee;
	private GameObject dreamCatcher;

	private GameObject door;
	private GameObject coinPack,greenCoinPack;

	private PlatformCharacter character;
	private bool isCharSeen;

	private Vector3 pillPosition;
	private Vector3 coffeePosition;
	private Quaternion doorRotation;
	private Vector3 coinPosition;
	private bool isStarted;

	private UILabel giftCount;

	#endregion

	#region Methods

	/// <summary>
	/// Runs before Start, so the poses are read while the children still have their scene layout.
	/// greenCoinPack is fetched here because Start already calls SetActive on it.
	/// </summary>
	void Awake(){
		pillPosition = transform.FindChild("pills").localPosition;
		coffeePosition = transform.FindChild("coffee").localPosition;
		doorRotation = transform.FindChild("vault_door").localRotation;
		coinPosition = transform.FindChild ("coinPack").localPosition;
		greenCoinPack = transform.FindChild ("coinPackGreen").gameObject;

		giftCount = GameObject.Find("gift-count").GetComponent<UILabel>();
		giftCount.enabled = false;
	}

	void OnEnable () {
		isCharSeen = false;
		// The first OnEnable comes before Start, while pill, coffee, door and coinPack are still
		// null, so the reset only runs on later enables. Both coin packs go back to the single
		// rest position recorded from coinPack.
		if (isStarted) {
			door.animation.enabled = false;
	
			pill.transform.localPosition = pillPosition;
			coffee.transform.localPosition = coffeePosition;
			door.transform.localRotation = doorRotation;
			coinPack.transform.localPosition = coinPosition;
			greenCoinPack.transform.localPosition = coinPosition;
	
			pill.SetActive (false);
			coffee.SetActive (false);
			coinPack.SetActive (false);
			greenCoinPack.SetActive (false);
		}
	}
	
	// Use this for initialization
	void Start () {
		character = GameObject.Find("Char(Clone)").GetComponent<PlatformCharacter>();
		
		pill = transform.FindChild ("pills").gameObject;
		pill.SetActive(false);
		
		coffee = transform.FindChild("coffee").gameObject;
		coffee.SetActive(false);
		
		dreamCatcher = transform.FindChild("dream_catcher").gameObject;
		dreamCatcher.SetActive(false);

		door = transform.FindChild ("vault_door").gameObject;

		coinPack = transform.FindChild ("coinPack").gameObject;
		coinPack.SetActive (false);
		greenCoinPack.SetActive (false);

		isStarted = true;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnTriggerEnter(Collider other){
		string tag = other.gameObject.tag;
		if(tag == "char"){
			character.activeVault = this.gameObject;
			CharSeen();
		}
	}
	
	void OnTriggerExit(Collider other){
		string tag = other.gameObject.tag;
		if(tag == "char"){
			isCharSeen = false;
			character.activeVault = null;
		}
	}
	
	/// <summary>
	/// Each entry of the character adds one to mission 12's counter, and the mission completes once
	/// that counter reaches the mission's number.
	/// </summary>
	void CharSeen(){
		isCharSeen = true;

		GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		int ind = gm.FindMissionIndex(12);
		if(ind != -1){
			ActiveMission am = gm.GetActiveMission(ind);
			int temp = gm.ChangeTemp(ind,1);
			if(temp >= am.number){
				gm.CompleteMission(12);
			}
		}
	}
	
	public IEnumerator OpenVault(){
		
		//Only open the vault while the character is at it
		if(!isCharSeen){
			yield return new WaitForSeconds(0);
			yield break;
		}

		door.animation.enabled = true;

		GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		PlatformUIController ui = GameObject.Find("UI Controller").GetComponent<PlatformUIController>();

		int ind = gm.FindMissionIndex(11); //open the vault mission index
		if(ind != -1){
			ActiveMission am = gm.GetActiveMission(ind);
			int temp = gm.ChangeTemp(ind,1);
			if(temp >= am.number){
				gm.CompleteMission(11);
			}
		}
		
		ui.DisableKeyButton();
		gm.KeyUsed();

		// Integer Random.Range excludes its upper bound, so zar is 0 to 100. The buckets are 0-19
		// pill, 20-24 green mushrooms, 25-69 coffee and 80-99 red mushrooms; 70-79 and 100 pick no
		// prize, so the door opens empty.
		int zar = Random.Range(0,101); 
		int amount = 0;
		GameObject gift = null;
		// In the tutorial the roll is ignored and the reward is a fixed 250 added to
		// TotalMushrooms.
		if(isTut){
			coinPack.SetActive(true);
			gift = coinPack;
			amount = 250;
			gm.TotalMushrooms += amount;
		}else{
			if(zar >= 0 && zar < 20){
				pill.SetActive(true);
				gift = pill;
				gm.PillGained();
				ui.EnablePillButton();
				gm.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Vault").SetEventAction("Pill").SetEventLabel("Game Day " + gm.GameDay).SetEventValue(1));
			}else if(zar >= 20 && zar < 25){
				greenCoinPack.SetActive(true);
				gift = greenCoinPack;
				amount = Random.Range(4,8);
				gm.GreenMushrooms += amount;
				gm.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Vault").SetEventAction("Green Mushroom").SetEventLabel("Game Day " + gm.GameDay).SetEventValue(amount));
			}else if(zar >= 25 && zar < 70){
				coffee.SetActive(true);
				gift = coffee;
				gm.CoffeeGained();
				ui.EnableCoffeeButton();
				gm.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Vault").SetEventAction("Coffee").SetEventLabel("Game Day " + gm.GameDay).SetEventValue(1));
			}else if(zar >= 80 && zar < 100){
				coinPack.SetActive(true);
				gift = coinPack;
				// Random.Range(3,6) gives 3, 4 or 5, so the pack holds 1500, 2000 or 2500.
				amount = 500*Random.Range(3,6);
				gm.TotalMushrooms += amount;
				gm.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Vault").SetEventAction("Red Mushroom").SetEventLabel("Game Day " + gm.GameDay).SetEventValue(amount));
			}
		}
		
		//Play vault opening animation
		door.animation.Play("vault_open");
		
		//No gift was chosen
		if(gift == null){
			yield break;
		}
		
		yield return new WaitForSeconds(1.5f);
		
		// Reparenting to the camera makes the tween target (0,0,4) a point 4 units in front of the
		// view, and the prize travels there over 0.5 s.
		gift.transform.parent = GameObject.Find("Main Camera").transform;
		TweenPosition tPos = TweenPosition.Begin(gift, 0.5f, new Vector3(0,0,4));
		tPos.method = UITweener.Method.EaseInOut;
		
		yield return new WaitForSeconds(0.5f);

		// Only coin packs show a count label. In the tutorial the label still shows 250, but the
		// mushroom texts are not refreshed.
		if (gift == coinPack || gift == greenCoinPack) {
			giftCount.SetLocalText (amount.ToString () + " ", 80);
			giftCount.enabled = true;
			if (!isTut) {
				ui.shroomText.text = gm.TotalMushrooms.ToString ();
				ui.greenShroomText.text = gm.GreenMushrooms.ToString ();
			}
		}

		yield return new WaitForSeconds(2.5f);

		giftCount.enabled = false;
		//after finishing the landing
		gift.transform.parent = transform;
		gift.SetActive(false);
		
	}
	#endregion
}
