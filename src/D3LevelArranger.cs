/*
 * Builds the level ahead of the character by laying pooled segment prefabs end to end and filling
 * their coin markers with pooled pickups. Update raises a difficulty tier every ten seconds,
 * capped at 2. Once the next start point is within 15 units ahead of the character, Update calls
 * CreatePreset. CreatePreset spawns a segment for the current tier, lines its _start child up with
 * startVector, then moves startVector to the segment's _end child.
 */
using UnityEngine;

public class D3LevelArranger : MonoBehaviour
{
	public MultiGameObject[] prefabs;
	public GameObject[] coinPrefabs;
	public Vector3 startVector;
	private D3TripCharacter character;
	private int difficulty;
	private D3TripPool pool;
	int layerMask = 2048;
	
	void Awake ()
	{
		character = GameObject.Find ("Char").GetComponent<D3TripCharacter> ();
	}
	
	// Use this for initialization
	void Start ()
	{
		pool = GameObject.Find ("Pool").GetComponent<D3TripPool> ();
		CreatePreset ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (character == null || character.isDead)
			return;
		
		// Integer division makes this a tier index: 25 s gives 2, and 47 s gives 4, which the next
		// line caps to 2.
		difficulty = ((int)Time.timeSinceLevelLoad) / 10;
		difficulty = Mathf.Min (2, difficulty);
		
		if (startVector.x - character.transform.position.x <= 15)
			CreatePreset ();
	}
	
	void CreatePreset ()
	{
		GameObject parent = pool.SpawnPrefab (difficulty);
		parent.transform.position = startVector;
		
		parent.SetActive (true);
		
		Transform start = parent.transform.Find ("_start");
		// Shifts the segment left by its _start offset so the _start marker lands on startVector.
		parent.transform.Translate (Vector3.left * (start.localPosition.x));
		
		Transform end = parent.transform.Find ("_end");
		// x comes from _end while y keeps its previous value, so every segment is placed at the
		// same base height.
		startVector = Vector3.right * (end.position.x) + Vector3.up * startVector.y;
		
		int j = 0;
		
		foreach (Transform o in parent.transform) {
			j++;
			
			if (o.name == "_coin") {//If necessary create coin
				GameObject coinPar = pool.SpawnMushroomPrefab ();
				
				Vector3 tempPos = o.position;
				// The integer Range returns -10 to 14, so the group's height falls between -1.0
				// and 1.4.
				tempPos.y = Random.Range (-10, 15) / 10f;
				tempPos.z = 0;
				coinPar.transform.position = tempPos;
				
				int i = 0;
				// Each child of the coin group gets its own pooled pickup, placed at that child's
				// position.
				foreach (Transform coin in coinPar.transform) {
					i++;
					GameObject c = pool.SpawnMushroom ();
					c.transform.position = coin.position;
				}
				
				if (i != coinPar.transform.childCount)
					Debug.Log ("Kalip children count mismatch");
			}
			
			if (o.name == "_coin_point") {//Add coin for passing
				GameObject c = pool.SpawnMushroom ();
				c.transform.position = o.position;
			}
		}
		
		if (j != parent.transform.childCount)
			Debug.Log ("Not see all children in prefab");
	}
}
