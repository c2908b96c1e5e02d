/*
 * Lays out the level from objects drawn from a PlatformPool, repositioning and activating them
 * instead of instantiating. The theme flags come from the pool, and Awake uses them to set the fog
 * and camera floor before placing one start chunk. After that, NiceUpdate runs every quarter
 * second and activates another pooled chunk whenever the character is within 30 units of the
 * current end. Each chunk's markers are hidden, and pooled enemies, vaults and mushrooms are moved
 * onto its spawn points.
 */
using UnityEngine;

public class PlatformLevelArrangerTest : MonoBehaviour {
	
	public bool isTut;

	// Active objects
	public PlatformCameraControl cam;
	private GameManager gm;
	
	// Things to pass over
	private GameObject prevNode;
	private Vector3 prevEnd;

	// Character
	private GameObject character;

	
	// Level Pool
	public PlatformPool pool;

	/// <summary>
	/// Copied from the pool in ArrangeLevel; desert takes precedence over city, and city over snow.
	/// </summary>
	private bool city, snow, desert;
	public Color cityFogColor = new Color(157.0f/255.0f, 134.0f/255.0f, 167.0f/255.0f);
	public Color forrestFogColor = new Color(206.0f/255.0f, 226.0f/255.0f, 1.0f);
	public Color snowFogColor = new Color(206.0f/255.0f, 1.0f, 228.0f/255.0f);
	public Color desertFogColor = new Color(206.0f/255.0f, 1.0f, 228.0f/255.0f);

	private void Awake() {
		prevEnd = Vector3.zero;
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();

		int missionIndex = gm.FindMissionIndex(9);
		if(missionIndex != -1) {
			ActiveMission mission = gm.GetActiveMission(missionIndex);
			int hour = System.DateTime.Now.Hour;
			if(hour == mission.number) {
				gm.CompleteMission(9);
			}
		}
		
		character = GameObject.Find("Char(Clone)");
		// Runs synchronously, so the start chunk and prevEnd exist before Start begins polling.
		ArrangeLevel();
	}
	
	private void Start() {
		InvokeRepeating("NiceUpdate", 0.0f, 0.25f);
	}
	
	/// <summary>
	/// Adds at most one pooled chunk per quarter-second tick when the remaining distance is 30 or
	/// less.
	/// </summary>
	private void NiceUpdate() {
		// To Be generated
		if(prevEnd.x - character.transform.position.x <= 30) {
			InstantiateNewLand(false);
		}
	}
	
	private void ArrangeLevel(){

		// The tutorial sets forest fog and a fixed pickup count and places no chunks.
		if(isTut) {
			RenderSettings.fogColor = forrestFogColor;
			GameObject.Find("Snowing").SetActive(false);
			character.GetComponent<PlatformCharacter>().fullMantarCount = 10;
			cam.min_y = -15.0f;
			return;
		}

		// Get ambiance
		city = pool.city;
		snow = pool.snow;
		desert = pool.desert;
		if(desert) {
			RenderSettings.fogColor = desertFogColor;
			GameObject.Find("Snowing").SetActive(false);
			cam.min_y = 8.0f;
		} else if(city) {
			RenderSettings.fogColor = cityFogColor;
			GameObject.Find("Snowing").SetActive(false);
			cam.min_y = 8.0f;
		} else if (snow) {
			RenderSettings.fogColor = snowFogColor;
			cam.min_y = -25.0f;
		} else {
			RenderSettings.fogColor = forrestFogColor;
			GameObject.Find("Snowing").SetActive(false);
			cam.min_y = -25.0f;
		}
		// Scales with the day, e.g. day 5 gives 4 × 1.5 + 12.5 = 18.5.
		character.GetComponent<PlatformCharacter>().fullMantarCount = (gm.GameDay-1) * 1.50f + 12.5f;
		// Only the start chunk is placed here; NiceUpdate supplies every later chunk.
		InstantiateNewLand(true);
	}
		
	
	private void InstantiateNewLand(bool start) {
		
		if(isTut) {
			StaticBatchingUtility.Combine(GameObject.Find("_statics"));
			return;
		}


		if(start) {
			GameObject prefab;
			// On day 1 in the city the pool's fixed start object is placed at prevEnd without
			// offset.
			if(city == true && gm.GameDay == 1) {
				prefab = pool.cityStartObject;
			} else {
				prefab = pool.GetPrefab(true);
				prevEnd += prefab.transform.FindChild("_start").localPosition * 1.0f;
			}
			// Pooled objects keep their previous transform, so position and rotation are reset
			// before activation.
			prefab.transform.position = prevEnd;
			prefab.transform.rotation = Quaternion.identity;
			prefab.SetActive(true);
			prevNode = prefab;
		
		} else {
			// Aligns the chunk's _start with the previous end, e.g. prevEnd (50,0,0) and _start
			// local (-10,2,0) put the chunk at (60,-2,0).
			GameObject prefab = pool.GetPrefab(false);
			// Set prev end to start 
			prevEnd += prefab.transform.FindChild("_start").localPosition * -1.0f;
			// Spawn stuff around
			prefab.transform.position = prevEnd;
			prefab.transform.rotation = Quaternion.identity;
			prefab.SetActive(true);
			prevNode = prefab;
		}
		
		// Alignment markers are hidden and made non-colliding once placed.
		prevNode.transform.FindChild("_start").collider.enabled = false;
		prevNode.transform.FindChild("_start").renderer.enabled = false;
		prevNode.transform.FindChild("_end").collider.enabled = false;
		prevNode.transform.FindChild("_end").renderer.enabled = false;
		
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
	
			GameObject enemy = null;
			// Outside snow one of three gnome types is chosen with equal odds; in snow it is
			// always a yeti.
			if(snow == false) {
				int rand = Random.Range(0, 3);
				switch(rand) {
				case 0:
					enemy = pool.SpawnGnomeMeelee();
					break;
				case 1:
					enemy = pool.SpawnGnomeRanged();
					break;
				case 2:
					enemy = pool.SpawnGnomeFlying();
					break;
				}
			} else {
				enemy = pool.SpawnYeti();
			}
			enemy.transform.position = pos.transform.position;
			enemy.transform.rotation = Quaternion.identity;
			pos.gameObject.renderer.enabled = false;
			pos.gameObject.collider.enabled = false;
		}
		
		pos =  prevNode.transform.FindChild("_Enemy_Meelee");
		
		if(pos != null) {
			
			GameObject enemy = null;
			if(city == true) {
				enemy = pool.SpawnGnomeWorker();
			} else {
				enemy = pool.SpawnGnomeMeelee();
			}
			// This is the only spawn point that checks the pooled enemy for null before moving it.
			if(enemy != null) {
				enemy.transform.position = pos.transform.position;
				enemy.transform.rotation = Quaternion.identity;
			}
			pos.gameObject.renderer.enabled = false;
			pos.gameObject.collider.enabled = false;
		}
		
		pos =  prevNode.transform.FindChild("_Enemy_Ranged");
		
		if(pos != null) {
			
			GameObject enemy = pool.SpawnGnomeRanged();
			enemy.transform.position = pos.transform.position;
			enemy.transform.rotation = Quaternion.identity;
			pos.gameObject.renderer.enabled = false;
			pos.gameObject.collider.enabled = false;
		}
		
		pos =  prevNode.transform.FindChild("_Enemy_Flying");
		
		if(pos != null) {
			
			GameObject enemy = pool.SpawnGnomeFlying();
			enemy.transform.position = pos.transform.position;
			enemy.transform.rotation = Quaternion.identity;
			pos.gameObject.renderer.enabled = false;
			pos.gameObject.collider.enabled = false;
		}

		pos =  prevNode.transform.FindChild("_enemy_arab");
		
		if(pos != null) {
			
			GameObject enemy = pool.SpawnArabian();
			enemy.transform.position = pos.transform.position;
			enemy.transform.rotation = Quaternion.identity;
			pos.gameObject.renderer.enabled = false;
			pos.gameObject.collider.enabled = false;
		}
		
		pos =  prevNode.transform.FindChild("_enemy_mummy");
		
		if(pos != null) {
			
			GameObject enemy = pool.SpawnMummy();
			enemy.transform.position = pos.transform.position;
			enemy.transform.rotation = Quaternion.identity;
			pos.gameObject.renderer.enabled = false;
			pos.gameObject.collider.enabled = false;
		}
		
		pos = prevNode.transform.FindChild("_vault_point");
		
		if(pos != null) {
			// Values 8–9 of 0–9, so a vault appears at about 20% of vault points.
			if(Random.Range(0, 10) > 7) {
				GameObject vault = pool.SpawnVault();

				vault.transform.position = pos.position + new Vector3(0.0f, -0.7f, 1.0f);
				vault.transform.rotation = Quaternion.Euler(90.0f*3.0f, 180.0f, 0.0f);
			}
			
			pos.gameObject.renderer.enabled = false;
			pos.gameObject.collider.enabled = false;
		}

		
		// Spawn Mushroom
		foreach(Transform go in prevNode.transform) {
			// Only direct children named _coin are checked; each gets a pooled mushroom at its
			// position and the marker is hidden.
			if(go.name == "_coin") {
				GameObject co = pool.SpawnMushroom(false, true, false);
				co.transform.position = go.transform.position;
				go.gameObject.renderer.enabled = false;
				go.gameObject.collider.enabled = false;
			}
		}
		
			
		// Read after spawning, so the next chunk joins at this chunk's _end world position.
		prevEnd = prevNode.transform.FindChild("_end").position;
	}
}
