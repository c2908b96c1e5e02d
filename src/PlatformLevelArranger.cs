/*
 * Builds an endless side-scrolling level from prefab chunks laid end to end along x. Awake uses
 * the game manager's day to pick a theme (city, snow or forest) and sets the fog, ambiance, enemy
 * list and camera floor to match. It then places a start chunk and seven more chunks, one per
 * frame. After that, NiceUpdate adds a chunk every quarter second while the character is within 40
 * units of the last end. prevEnd and prevNode carry each chunk's join point and its markers to the
 * next placement.
 */
using UnityEngine;
using System.Collections;

public class PlatformLevelArranger : MonoBehaviour {
	
	// Targets
	public bool isTut;
	public int easyTargetMushroom;
	public int mediumTargetMushroom;
	public int hardTargetMushroom;

	// Forrest
	public GameObject[] forrestprefabs;
	public GameObject[] forrestStartprefabs;
	public GameObject gnomeMelee;
	public GameObject gnomeRanged;
	public GameObject gnomeFlying;
	public GameObject gnomeWorker;
	public GameObject forrestAmbiance;

	// City 
	public GameObject[] cEasy;
	public GameObject[] cEasyStart;
	public GameObject[] cMedium;
	public GameObject[] cMediumStart;
	public GameObject cityAmbiance;
	public GameObject cityStartPrefab;

	// Snow
	public GameObject[] snowprefabs;
	public GameObject[] snowStartprefabs;
	public GameObject yeti;
	public GameObject snowAmbiance;

	// Gnome List
	private GameObject[] gnomes;
	
	// Hell Level
	public GameObject hell;

	// Active objects
	public PlatformCameraControl cam;
	public GameObject vault;
	private GameManager gm;

	// Level Identifiers
	public bool city = true;
	public bool snow = true;
	
	// Things to pass over
	private GameObject prevNode;
	private Vector3 prevEnd;
	
	// Range detector;
	int[] notRepeatTheese = new int[] {-1, -1, -1};
	
	// Next level conf
	private GameObject[] prefabs;
	private GameObject[] prefabsStart;

	// Character
	private GameObject character;
	/// <summary>
	/// Per-theme fog colours written to RenderSettings by ArrangeLevel, given as 0–255 channel
	/// values scaled into Unity's 0–1 range.
	/// </summary>
	public Color cityFogColor = new Color(157.0f/255.0f, 134.0f/255.0f, 167.0f/255.0f);
	public Color forrestFogColor = new Color(206.0f/255.0f, 226.0f/255.0f, 1.0f);
	public Color snowFogColor = new Color(206.0f/255.0f, 1.0f, 228.0f/255.0f);

	// Golden 
	public Material holyMushroom;
	
	private void Awake() {
		prevEnd = Vector3.zero;
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();

		// Mission 9 is completed when it is active and the local clock hour equals its number,
		// e.g. number 14 completes it any time from 14:00 to 14:59.
		int missionIndex = gm.FindMissionIndex(9);
		if(missionIndex != -1) {
			ActiveMission mission = gm.GetActiveMission(missionIndex);
			int hour = System.DateTime.Now.Hour;
			if(hour == mission.number) {
				gm.CompleteMission(9);
			}
		}

		character = GameObject.Find("Char(Clone)");
		// The coroutine runs synchronously up to its first yield, so the start chunk is placed and
		// prevEnd set before Start begins polling.
		StartCoroutine(ArrangeLevel());
	}
	
	private void Start() {
		InvokeRepeating("NiceUpdate", 0.0f, 0.25f);
	}
	
	/// <summary>
	/// Adds at most one chunk per call, e.g. end at x=100 and character at x=65 gives 35 ≤ 40, so
	/// one chunk is spawned this tick.
	/// </summary>
	private void NiceUpdate() {
		// To Be generated
		if(prevEnd.x - character.transform.position.x <= 40) {
			InstantiateNewLand(false);
		}
	}
	
	private IEnumerator ArrangeLevel(){

		// The tutorial only sets up forest visuals and a fixed pickup count; no chunks are
		// generated and the arrays are never chosen.
		if(isTut) {
			RenderSettings.fogColor = forrestFogColor;
			GameObject.Find("Snowing").SetActive(false);
			GameObject go = (GameObject) Instantiate(forrestAmbiance, new Vector3(-30.0f, -15.0f, 90.0f), Quaternion.identity);
			StaticBatchingUtility.Combine(go);
			character.GetComponent<PlatformCharacter>().fullMantarCount = 10;
			cam.min_y = -15.0f;
			yield break;
		}

		// City covers days 1–2 and snow days 7 and later; from day 11 snow has a 3 in 4 chance
		// (values 0–2 of 0–3) and otherwise falls back to forest. City is tested first.
		city = gm.GameDay < 3;
		snow = gm.GameDay >= 7;
		if(gm.GameDay > 10) {
			snow = Random.Range(0,4) != 3;
		}
		if(city) {

			RenderSettings.fogColor = cityFogColor;
			GameObject.Find("Snowing").SetActive(false);
			gnomes = new GameObject[] {gnomeFlying, gnomeRanged, gnomeWorker};
			
			if(gm.GameDay == 1) {
				prefabs 	= cEasy;
				prefabsStart = cEasyStart;
			} else {
				prefabs = cMedium;
				prefabsStart = cMediumStart;
			}
			
			GameObject go = (GameObject) Instantiate(cityAmbiance, new Vector3(0,0,0), Quaternion.identity);
			StaticBatchingUtility.Combine(go);
			cam.min_y = 8.0f;
		} else if (snow) {
			RenderSettings.fogColor = snowFogColor;
			gnomes 		= new GameObject[] {yeti};
			prefabs 	= snowprefabs;
			prefabsStart = snowStartprefabs;
			
			GameObject go = (GameObject) Instantiate(snowAmbiance, new Vector3(110.0f, -15.0f, 50.0f), Quaternion.identity);
			StaticBatchingUtility.Combine(go);
			cam.min_y = -15.0f;
		} else {

			RenderSettings.fogColor = forrestFogColor;
			GameObject.Find("Snowing").SetActive(false);
			gnomes 		= new GameObject[] {gnomeFlying, gnomeRanged, gnomeMelee};

			prefabs 	= forrestprefabs;
			prefabsStart = forrestStartprefabs;
			
			GameObject go = (GameObject) Instantiate(forrestAmbiance, new Vector3(-30.0f, -15.0f, 90.0f), Quaternion.identity);
			StaticBatchingUtility.Combine(go);
			cam.min_y = -15.0f;
		}


		// Scales with the day, e.g. day 3 gives 2 × 1.5 + 12.5 = 15.5.
		character.GetComponent<PlatformCharacter>().fullMantarCount = (gm.GameDay-1) * 1.50f + 12.5f;
		// Only the first of the eight chunks is a start chunk, and yielding per frame spreads the
		// instantiation and batching cost.
		for(int i = 0; i < 8; i++) {
			InstantiateNewLand(i == 0);
			yield return new WaitForEndOfFrame();
		}
		
				
	}
	
	private bool CheckIndex(int index) {
		return (index == notRepeatTheese[0]) || (index == notRepeatTheese[1]) || (index == notRepeatTheese[2]);
	}
	
	/// <summary>
	/// Shifts the history, e.g. {5, 2, 7} with 1 inserted becomes {1, 5, 2}, dropping the oldest.
	/// </summary>
	private void InsertIndex(int index) {
		notRepeatTheese = new int[] {index, notRepeatTheese[0], notRepeatTheese[1]};
	}
	
	private void InstantiateNewLand(bool start) {
		
		// In the tutorial each call only batches the scene's _statics object and leaves prevEnd at
		// zero.
		if(isTut) {
			StaticBatchingUtility.Combine(GameObject.Find("_statics"));
			return;
		}


		if(start) {
			// The retry loop ends only when an index outside the last three is drawn, so an array
			// of four or more entries always leaves a free choice.
			int val = Random.Range(0, prefabsStart.Length);
			while(CheckIndex(val)) {
				val = Random.Range(0, prefabsStart.Length);
			}
			InsertIndex(val);
			GameObject go;
			// On day 1 in the city the fixed start prefab is used, though an index is still drawn
			// and recorded.
			if(city == true && gm.GameDay == 1) {
				go = cityStartPrefab;
			} else {
				go = prefabsStart[val];
			}
			prevNode = Instantiate(go, prevEnd, Quaternion.identity) as GameObject;
			StaticBatchingUtility.Combine(prevNode.transform.FindChild("_statics").gameObject);
		
		} else {
			int val = Random.Range(0, prefabs.Length);
			while(CheckIndex(val)) {
				val = Random.Range(0, prefabs.Length);
			}
			InsertIndex(val);
			// The chunk is shifted back by its _start offset so that its _start lands on the
			// previous end, e.g. prevEnd (50,0,0) and _start local (-10,2,0) place the chunk at
			// (60,-2,0).
			GameObject go = prefabs[val];
			// Set prev end to start 
			prevEnd += go.transform.FindChild("_start").localPosition * -1.0f;
			// Spawn stuff around
			prevNode = Instantiate(go, prevEnd, Quaternion.identity) as GameObject;
			StaticBatchingUtility.Combine(prevNode.transform.FindChild("_statics").gameObject);
		}
		
		// Marker objects exist only for alignment, so they are hidden and made non-colliding.
		prevNode.transform.FindChild("_start").collider.enabled = false;
		prevNode.transform.FindChild("_start").renderer.enabled = false;
		prevNode.transform.FindChild("_end").collider.enabled = false;
		prevNode.transform.FindChild("_end").renderer.enabled = false;
		
		// The character and camera (5 units back) are moved onto the start marker of the first
		// chunk.
		if(start) {
			GameObject.Find("Char(Clone)").transform.position = prevNode.transform.FindChild("_start").position;
			cam.transform.position = prevNode.transform.FindChild("_start").position + Vector3.back * 5.0f;
			
			if(gm.GameDay == 1){
			//...At first level push our character to the right...
			GameObject.Find("Char(Clone)").rigidbody.AddForce(8.0f * Vector3.right, ForceMode.VelocityChange);
			}
		}
		
		
		
		Transform pos = prevNode.transform.FindChild("_enemy_spawn");
		
		if(pos != null) {
	
			// Picks uniformly from the theme's enemy list set in ArrangeLevel, e.g. the yeti only
			// in snow.
			Instantiate(gnomes[Random.Range(0, gnomes.Length)], pos.position, Quaternion.identity);
			pos.gameObject.renderer.enabled = false;
			pos.gameObject.collider.enabled = false;
		}
		
		pos =  prevNode.transform.FindChild("_Enemy_Meelee");
		
		if(pos != null) {
			
			// The melee point spawns a worker in the city and a melee gnome elsewhere.
			if(city == true) {
				Instantiate(gnomeWorker, pos.position, Quaternion.identity);
			} else {
				Instantiate(gnomeMelee, pos.position, Quaternion.identity);
			}
			pos.gameObject.renderer.enabled = false;
			pos.gameObject.collider.enabled = false;
		}
		
		pos =  prevNode.transform.FindChild("_Enemy_Ranged");
		
		if(pos != null) {
			
			Instantiate(gnomeRanged, pos.position, Quaternion.identity);
			pos.gameObject.renderer.enabled = false;
			pos.gameObject.collider.enabled = false;
		}
		
		pos =  prevNode.transform.FindChild("_Enemy_Flying");
		
		if(pos != null) {
			
			Instantiate(gnomeFlying, pos.position, Quaternion.identity);
			pos.gameObject.renderer.enabled = false;
			pos.gameObject.collider.enabled = false;
		}
		
		pos = prevNode.transform.FindChild("_ass_point");
		
		if(pos != null) {
			pos.gameObject.renderer.enabled = false;
			pos.gameObject.collider.enabled = false;
		}
		
		pos = prevNode.transform.FindChild("_vault_point");
		
		if(pos != null) {
			// Values 7–9 of 0–9, so a vault appears at about 30% of vault points.
			if(Random.Range(0, 10) > 6) {
				Instantiate(vault, pos.position + new Vector3(0.0f, -0.7f, 1.0f), 
					Quaternion.Euler(90.0f*3.0f, 180.0f, 0.0f));
			}
			
			pos.gameObject.renderer.enabled = false;
			pos.gameObject.collider.enabled = false;
		}
		pos = prevNode.transform.FindChild("_giant_point");
		if(pos != null) {
			pos.gameObject.renderer.enabled = false;
			pos.gameObject.collider.enabled = false;
		}
			
		// Read after all spawning, so the next chunk joins at this chunk's _end world position.
		prevEnd = prevNode.transform.FindChild("_end").position;

		// Check if is holy day and holy level
		if(gm.CheckHolyPlatform()) {
			// On a holy platform, direct children named coin get the holy material; deeper
			// descendants are not visited.
			foreach (Transform pickup in prevNode.transform)
			{
				if (pickup.gameObject.name == "coin")
				{
					pickup.GetComponent<MeshRenderer>().material = holyMushroom;
				}
			}
		}
	}
	}
