using UnityEngine;
using System.Collections;

/// <summary>
/// The platform scene's HUD: the mushroom counts, the key button while the character is at a vault
/// and a key is left, the pill and coffee buttons, and the mission banner and count.
/// </summary>
public class PlatformUIController : UIController {
	public UILabel shroomText;
	public UILabel greenShroomText;
	private UILabel tempMissionText;
	private UILabel missionCount;
	private GameObject tempMission;
	private GameObject keyButton;
	private GameObject pillButton;
	private GameObject coffeeButton;
	private GameObject vault;
	private PlatformCharacter character;
	private GameManager gm;
	private Camera cam;

	// Awake, since the arranger's Awake can already complete a mission.
	void Awake () {
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		character = GameObject.Find("Char(Clone)").GetComponent<PlatformCharacter>();
		cam = GameObject.Find("Camera").camera;
		shroomText = GameObject.Find("shroom-count").GetComponent<UILabel>();
		greenShroomText = GameObject.Find("green-shroom-count").GetComponent<UILabel>();
		shroomText.text = gm.TotalMushrooms.ToString();
		greenShroomText.text = gm.GreenMushrooms.ToString();
		missionCount = GameObject.Find("mission-count").GetComponent<UILabel>();
		tempMission = GameObject.Find("temp-mission");
		tempMissionText = GameObject.Find("temp-mission-text").GetComponent<UILabel>();
		tempMission.SetActive(false);
		keyButton = GameObject.Find("key-button");
		keyButton.SetActive(false);
		pillButton = GameObject.Find("pill-button");
		pillButton.SetActive(gm.Pills > 0);
		coffeeButton = GameObject.Find("coffee-button");
		coffeeButton.SetActive(gm.Coffees > 0);
	}

	void Update () {
		// The key button shows when the character comes to a vault; opening it hides the button.
		if (character.activeVault != vault) {
			vault = character.activeVault;
			keyButton.SetActive(vault != null && gm.Keys > 0);
		}
		if (Input.GetMouseButtonUp(0)) {
			RaycastHit hit;
			if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit) && hit.transform.name == "key-button") {
				PlatformVault v = vault.GetComponent<PlatformVault>();
				v.StartCoroutine(v.OpenVault());
			}
		}
	}

	public void DisableKeyButton() {
		keyButton.SetActive(false);
	}

	public void EnablePillButton() {
		pillButton.SetActive(true);
	}

	public void EnableCoffeeButton() {
		coffeeButton.SetActive(true);
	}

	public override IEnumerator ShowMissionComplete(int index, ActiveMission am) {
		tempMissionText.text = gm.GetMissionText(index);
		tempMission.SetActive(true);
		yield return new WaitForSeconds(3f);
		tempMission.SetActive(false);
	}

	public override void SetTemp(int index) {
		missionCount.text = gm.activeMissions[index].temp + " OF " + gm.activeMissions[index].number;
	}
}
