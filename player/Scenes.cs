// The host's part: builds a scene's objects in code, the way the scene would hold them (names, paths,
// tags, layers, colliders and fields that the scripts look up), with prefab templates under the inactive
// "Prefabs" holder and blank placeholders for art.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the trip or platform scene entirely in code: objects are addressed by slash paths,
/// missing parents are created on the way, and each path is recorded so later paths can attach to
/// it. Build resets the recorded paths and components, seeds Random, adds the shared manager and UI
/// camera, then hands off to Trip or Platform. Those methods create templates under an inactive
/// "Prefabs" holder and wire them into pool, arranger and controller fields. A final reflection
/// pass sets the tutorial flag on every component that Make recorded.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Full path to the object made for it; Make looks up parents here, and a repeated path
	/// replaces the earlier entry, so later children attach to the newest object.
	/// </summary>
	static Dictionary<string, GameObject> paths = new Dictionary<string, GameObject> ();
	/// <summary>
	/// Components added through Make during this build; those added with AddComponent or Box
	/// elsewhere are not listed, so the isTut pass never sees them.
	/// </summary>
	static List<Component> made = new List<Component> ();

	static Vector3 V (float x, float y, float z = 0) { return new Vector3 (x, y, z); }

	// An object at a path, its parents made as needed, with components of the given types.
	static GameObject Make (string path, Vector3 position, params Type[] types)
	{
		// For "A/B/C" the name is "C" and the parent path "A/B"; a path with no slash, or one
		// starting with a slash, gets no parent.
		int slash = path.LastIndexOf ('/');
		GameObject go = new GameObject (path.Substring (slash + 1));
		if (slash > 0)
			go.transform.parent = (paths.ContainsKey (path.Substring (0, slash)) ? paths [path.Substring (0, slash)] : Make (path.Substring (0, slash), Vector3.zero)).transform;
		// Set after parenting, so the position is relative to the parent.
		go.transform.localPosition = position;
		foreach (Type t in types)
			made.Add (go.AddComponent (t));
		// Recorded only after its parent chain exists, so a path and its ancestors are always all
		// in the map.
		paths [path] = go;
		return go;
	}

	static GameObject Make (string path, params Type[] types) { return Make (path, Vector3.zero, types); }

	/// <summary>
	/// Throws from the dictionary if the path was never made in this build.
	/// </summary>
	static T Get<T> (string path) where T : class { return paths [path].GetComponent<T> (); }

	// A box collider on the object; a trigger when asked.
	static GameObject Box (GameObject go, Vector3 center, Vector3 size, bool trigger = false, int layer = 0)
	{
		// Sets center, size, trigger flag and layer on the object itself and returns it, so calls
		// can wrap Make directly.
		Collider c = go.AddComponent<Collider> ();
		c.center = center;
		c.size = size;
		c.isTrigger = trigger;
		go.layer = layer;
		return go;
	}

	/// <summary>
	/// A 1.5 by 1 by 0.2 solid box centred on the pivot, on layer 0.
	/// </summary>
	static GameObject Button (string path, Vector3 position) { return Box (Make (path, position), Vector3.zero, V (1.5f, 1, 0.2f)); }

	static GameObject[] Labels (params string[] labelPaths)
	{
		// Returns the objects in the order of the paths, so a single path yields a one-element
		// array for fields such as the tutorial hints.
		GameObject[] found = new GameObject[labelPaths.Length];
		for (int i = 0; i < labelPaths.Length; i++)
			found [i] = Make (labelPaths [i], typeof (UILabel));
		return found;
	}

	// Builds "trip", "platform" or "desert" (the platform scene whose pool is set to the desert) in the
	// engine as Host.Reset left it; the scripts start with Host.Begin.
	public static void Build (string scene, bool tutorial, bool unpooled, int seed)
	{
		// Cleared first so a second build neither parents onto objects from the first nor sets
		// isTut on their components.
		paths.Clear ();
		made.Clear ();
		// Seeded before any object exists, so a fixed --seed gives the same random choices from
		// the first script call on.
		UnityEngine.Random.seed = seed;
		Make ("GameManager", typeof (GameManager), typeof (GameDataHandler));
		// The UI sits far above the level, so that its camera sees only the UI.
		Make ("UI Root (2D)", V (0, 1000));
		Make ("UI Root (2D)/Camera", V (0, 0, -10), typeof (Camera));
		if (scene == "trip")
			Trip (tutorial);
		else
			Platform (unpooled, scene == "desert");
		// Runs after the scene methods, so every recorded component with a public field named
		// isTut gets the flag, in either scene.
		foreach (Component c in made)
			if (c.GetType ().GetField ("isTut") != null)
				c.GetType ().GetField ("isTut").SetValue (c, tutorial);
	}

	static void Trip (bool tutorial)
	{
		// The trip's UI: counters, panels, buttons and the mission, level, bar, level-up and
		// next-day holders that the controller shows and hides.
		Make ("Loading", typeof (GUITexture));
		string ui = "UI Root (2D)/";
		Labels (ui + "PanelTL/mantar-count", ui + "PanelTop/day-text", ui + "PanelTop/total-mushrooms", ui + "PanelTop/green-mushrooms");
		Make (ui + "PanelTL2");
		Make (ui + "PanelTR2");
		Make (ui + "PanelBL");
		Make (ui + "PanelTop/total-mushrooms-bg");
		Make (ui + "PanelTop/green-mushrooms-bg");
		Make (ui + "PanelTop/green-mushrooms-icon");
		Button (ui + "PanelTR/pause-button", V (7, 4.5f));
		Make (ui + "PanelTR/pause-button/pause-icon", typeof (UISprite));
		Button (ui + "PanelTop/home-button", V (0, -1));
		Make (ui + "PanelTop/temp-mission", V (0, 250, -5), typeof (AudioSource));
		Make (ui + "PanelTop/temp-mission/temp-particle", typeof (ParticleSystem));
		Labels (ui + "PanelTop/temp-mission/temp-mission-text");
		Make (ui + "vignette", typeof (UIWidget));
		GameObject missions = Make (ui + "Missions", V (0, -500));
		// Three mission holders, mission-1 to mission-3, each with the same children.
		for (int i = 1; i <= 3; i++) {
			string holder = ui + "Missions/mission-" + i + "-holder/";
			Labels (holder + "text", holder + "tmp-count", holder + "count");
			Make (holder + "bg", typeof (UISprite));
			Make (holder + "level-end-star-particle", typeof (ParticleSystem));
		}
		GameObject levelInfo = Make (ui + "LevelInfo", V (0, 350));
		Labels (ui + "LevelInfo/collected-count", ui + "LevelInfo/day-bonus", ui + "LevelInfo/trip-meter-count");
		Make (ui + "LevelInfo/collected-record");
		Make (ui + "LevelInfo/meters-record");
		GameObject levelBar = Make (ui + "LevelBar", V (0, 500));
		Labels (ui + "LevelBar/level-count");
		Make (ui + "LevelBar/circle-bar", typeof (UIWidget));
		GameObject levelUp = Make (ui + "LevelUp", V (0, -500));
		Labels (ui + "LevelUp/gift-count");
		Make (ui + "LevelUp/level-end-mushroom-particle", typeof (ParticleSystem));
		Make (ui + "LevelUp/newCostume");
		GameObject nextDay = Make (ui + "NextDay", V (0, 500));
		Button (ui + "NextDay/next-button", V (3, -4));
		Button (ui + "NextDay/shop-button", V (-3, -4));

		D3TripUIController controller = Make ("UI Controller", typeof (D3TripUIController)).GetComponent<D3TripUIController> ();
		// The sounds are children of the controller, found through the path map after the
		// controller is made.
		foreach (string sound in new string[] { "levelSound", "liquidSound", "positiveSound", "recordSound" })
			Make ("UI Controller/" + sound, typeof (AudioSource));
		controller.missions = missions;
		controller.levelInfo = levelInfo;
		controller.levelBar = levelBar;
		controller.levelUp = levelUp;
		controller.nextDay = nextDay;

		// Layer 15 and a 1 by 3 by 1 box centred 1.5 up, so the box's bottom is at the pivot,
		// where D3TripCharacter casts 0.2 down from 0.1 above against layer 11.
		GameObject character = Box (Make ("Char", V (5, -2), typeof (Rigidbody), typeof (D3TripCharacter)), V (0, 1.5f), V (1, 3, 1), false, 15);
		character.tag = "char";
		Make ("Char/Goblin/Fukko_Root_Control/Fukko_Up_Body_Control/Fukko_Hip_Control/Fukko_RootBone", V (0, 1));
		// The trigger box spans x 0 to 2 and the tag is what D3TripCharacter checks on trigger
		// entry; at x 1 it starts 2.5 units behind the character's box, which spans 4.5 to 5.5.
		GameObject boss = Box (Make ("Boss", V (1, -2), typeof (Animation), typeof (Rigidbody), typeof (D3TripBoss)), V (0, 1), V (2, 2, 1), true);
		boss.tag = "tripBoss";
		// A slightly narrower solid box under the trigger.
		Box (Make ("Boss/Physical"), V (0, 1), V (1.8f, 2, 1));
		// The camera's trigger covers its view at the character's depth: 40 units ahead at 60 degrees.
		GameObject cam = Box (Make ("Main Camera", V (34.64f, 0, -40), typeof (Camera), typeof (Rigidbody), typeof (AudioSource), typeof (CameraShake)), V (0, 0, 40), V (69.3f, 46.2f, 20), true);
		// Without this the camera's rigidbody would fall.
		cam.rigidbody.useGravity = false;
		cam.AddComponent<D3TripCamera> ().character = character.GetComponent<D3TripCharacter> ();
		Make ("WhiteScreen", typeof (MeshRenderer), typeof (WhiteScreen));

		// Made inactive before any template, so every child made under it later sits in an
		// inactive hierarchy and only copies become live.
		Make ("Prefabs").SetActive (false);
		MultiGameObject[] prefabs = new MultiGameObject[3];
		// Three difficulties of two segments each; only the first segment of difficulty 2 has a
		// gap, so that difficulty hands out a gap at about half its spawns.
		for (int d = 0; d < 3; d++) {
			prefabs [d] = new MultiGameObject ();
			prefabs [d].objects = new GameObject[] { Segment ("Segment" + d + "a", d == 2), Segment ("Segment" + d + "b", false) };
		}
		// The pool resets a reused mushroom's scale from this template and switches its collider
		// back on, so the template needs this box collider.
		GameObject coin = Box (Make ("Prefabs/coin", typeof (AudioSource), typeof (MeshRenderer), typeof (TripCoin)), Vector3.zero, Vector3.one, true);
		coin.GetComponent<TripCoin> ().sounds = new AudioClip[] { new AudioClip (), new AudioClip (), new AudioClip () };
		D3TripPool pool = Make ("Pool", typeof (D3TripPool)).GetComponent<D3TripPool> ();
		pool.prefabs = prefabs;
		pool.coinPrefab = coin;
		pool.coinPrefabs = new GameObject[] { Make ("Prefabs/CoinGroup0"), Make ("Prefabs/CoinGroup1") };
		// Group 0 is three markers in a row 1.5 apart; group 1 lifts the middle one by 0.8, an
		// arc.
		for (int i = 0; i < 3; i++) {
			Make ("Prefabs/CoinGroup0/c" + i, V (i * 1.5f, 0));
			Make ("Prefabs/CoinGroup1/c" + i, V (i * 1.5f, i == 1 ? 0.8f : 0));
		}
		Make ("LevelArranger", typeof (D3LevelArranger));

		if (tutorial) {
			D3TripTutorial tut = Make ("Tutorial", typeof (D3TripTutorial)).GetComponent<D3TripTutorial> ();
			tut.tut1 = Labels (ui + "Tutorial/tut1-hint");
			tut.tut2 = Labels (ui + "Tutorial/tut2-hint");
			tut.tut3 = Labels (ui + "Tutorial/tut3-hint");
			// A 20 by 12 box one unit behind the hints, covering the view.
			tut.black = Box (Make (ui + "Tutorial/black", V (0, 0, 1), typeof (UIWidget)), Vector3.zero, V (20, 12, 0.1f));
			tut.dayi = Make (ui + "Tutorial/dayi", V (-6, -3), typeof (Animation));
			tut.bubble = Make (ui + "Tutorial/bubble");
			tut.OK = Button (ui + "Tutorial/OK", V (0, -3));
			tut.OK.AddComponent<UIWidget> ();
		}
	}

	// A 30-unit segment whose ground top is at y -3 when the arranger puts it at the bottom of the view;
	// a segment with a gap has to be jumped.
	static GameObject Segment (string name, bool gap)
	{
		// Parent chain first: the root, then start and end joints 30 apart.
		string path = "Prefabs/" + name;
		Make (path);
		Make (path + "/_start");
		Make (path + "/_end", V (30, 0));
		// With a gap the ground covers x 0 to 12 and ground2 covers 16 to 30, leaving a 4-unit
		// hole; without it one box covers 0 to 30. Both tops are at 19.09 + 1 = 20.09, on the
		// ground layer 11.
		Box (Make (path + "/ground"), V (gap ? 6 : 15, 19.09f), V (gap ? 12 : 30, 2, 4), false, 11);
		if (gap)
			Box (Make (path + "/ground2"), V (23, 19.09f), V (14, 2, 4), false, 11);
		Make (path + "/_coin", V (8, 0));
		// One unit above the ground top of 20.09.
		Make (path + "/_coin_point", V (20, 21.09f));
		return paths [path];
	}

	static void Platform (bool unpooled, bool desert)
	{
		string ui = "UI Root (2D)/";
		// The platform scene's counters and the three item buttons along the bottom.
		Labels (ui + "shroom-count", ui + "green-shroom-count", ui + "mission-count", ui + "gift-count", ui + "temp-mission/temp-mission-text");
		Button (ui + "key-button", V (6, -4));
		Button (ui + "pill-button", V (-6, -4));
		Button (ui + "coffee-button", V (-4, -4));
		// Named as a spawned copy because PlatformCameraControl finds the character by this name;
		// the box's bottom is at the pivot.
		GameObject character = Box (Make ("Char(Clone)", V (0, 2), typeof (Rigidbody), typeof (PlatformCharacter)), V (0, 1), V (0.8f, 2, 0.8f), false, 12);
		character.tag = "char";
		// A trigger 0.8 ahead of the character on layer 2, reaching 1.1 past its pivot while the
		// body reaches 0.4.
		Box (Make ("Char(Clone)/Block", typeof (BlockCollider)), V (0.8f, 1), V (0.6f, 1.6f, 0.6f), true, 2);
		Make ("UI Controller", typeof (PlatformUIController));
		// Starting at z -10 matches z_distance 10 and min_y 0, so the first LateUpdate keeps it at
		// (0, 2, -10) for the character at (0, 2).
		PlatformCameraControl cam = Make ("Main Camera", V (0, 2, -10), typeof (Camera), typeof (PlatformCameraControl)).GetComponent<PlatformCameraControl> ();
		Make ("Snowing");
		// Below the whole level: whatever falls off ends here.
		GameObject hell = Box (Make ("Hell", V (0, -40), typeof (PlatformHell)), Vector3.zero, V (100000, 4, 100), true);
		Box (Make ("Ass", V (-50, 20), typeof (PlatformAss)), V (0, 1), V (2, 2, 2), true).tag = "ass";
		// Props on a floor of their own, behind the start, where they can be tried with "place".
		Box (Make ("Props/floor", V (-100, 0)), V (0, -0.5f), V (40, 1, 4), false, 14);
		// The sliding platform's two end markers, six units apart at the same height.
		Make ("Props/Sliding/Start", V (-110, 3));
		Make ("Props/Sliding/End", V (-104, 3));
		Box (Make ("Props/Sliding/platform", typeof (SlidingPlatform)), Vector3.zero, V (3, 0.5f, 4));
		Box (Make ("Props/Fragile", V (-98, 3), typeof (Rigidbody), typeof (PlatformDesertFragile)), Vector3.zero, V (3, 0.5f, 4));
		Make ("Props/IceBlock", V (-95, 0), typeof (PlatformIceBlock));
		for (int i = 1; i <= 4; i++)
			Make ("Props/IceBlock/buz" + i, V (i * 0.5f, 0.5f), typeof (MeshRenderer));
		Make ("Props/ShockPlane", V (-92, 1), typeof (MeshRenderer), typeof (ShockPlane)).GetComponent<ShockPlane> ().textures = new Texture[] { new Texture (), new Texture (), new Texture () };
		Box (Make ("Props/ShockPot", V (-90, 0), typeof (ShockPot)), V (0, 1), V (1, 2, 2), true);
		Make ("Props/ShockPot/Thunder");
		Box (Make ("Props/ZoomPoint", V (-88, 2), typeof (MeshRenderer), typeof (PlatformZoomPoint)), Vector3.zero, Vector3.one, true);
		Box (Make ("Props/Wall", V (-85, 0)), V (0, 1.5f), V (1, 3, 4), false, 16);
		Box (Make ("Props/CannonBall", V (-83, 5), typeof (Rigidbody), typeof (RemoveForCannonBall)), Vector3.zero, V (0.5f, 0.5f, 0.5f), true);
		Box (Make ("Barrel(Clone)", V (-81, 1), typeof (Rigidbody)), Vector3.zero, V (1, 1, 1));

		Make ("Prefabs").SetActive (false);
		// Each theme gets one start piece and four pieces; in the desert, piece 1 and piece 2 swap
		// their first enemy marker for the desert enemies.
		string[] themes = { "city", "forrest", "snow", "desert" };
		Dictionary<string, GameObject[]> starts = new Dictionary<string, GameObject[]> (), pieces = new Dictionary<string, GameObject[]> ();
		foreach (string theme in themes) {
			bool sand = theme == "desert";
			starts [theme] = new GameObject[] { Piece ("Prefabs/" + theme + "Start", "_coin", "_coin") };
			pieces [theme] = new GameObject[] {
				Piece ("Prefabs/" + theme + "0", "_enemy_spawn", "_coin", "_vault_point"),
				Piece ("Prefabs/" + theme + "1", sand ? "_enemy_arab" : "_Enemy_Meelee", "_Enemy_Flying", "_coin"),
				Piece ("Prefabs/" + theme + "2", sand ? "_enemy_mummy" : "_Enemy_Ranged", "_ass_point", "_giant_point", "_vault_point"),
				Piece ("Prefabs/" + theme + "3", "_coin", "_coin", "_vault_point")
			};
		}
		// Built at the top level, not under the inactive holder, so it is made inactive itself.
		GameObject cityStart = Piece ("CityStart", "_coin", "_coin");
		cityStart.SetActive (false);
		GameObject melee = Gnome ("GnomeMelee", typeof (PlatformGnomeMelee));
		GameObject ranged = Gnome ("GnomeRanged", typeof (PlatformGnomeRanged));
		// The worker, the Arabian and the mummy use the melee script; the flying template has no
		// script, only a box on the enemy layer 13.
		GameObject worker = Gnome ("GnomeWorker", typeof (PlatformGnomeMelee));
		GameObject arabian = Gnome ("Arabian", typeof (PlatformGnomeMelee));
		GameObject mummy = Gnome ("MummyClone", typeof (PlatformGnomeMelee));
		GameObject flying = Box (Make ("Prefabs/GnomeFlying"), V (0, 0.5f), V (0.8f, 1, 0.8f), false, 13);
		GameObject axe = Box (Make ("Prefabs/Axe", typeof (Rigidbody), typeof (RemoveForAxe)), Vector3.zero, V (0.5f, 0.5f, 0.5f), true);
		// The ranged gnome's axe is the template under the inactive holder.
		ranged.GetComponent<PlatformGnomeRanged> ().axe = axe;
		GameObject yeti = Make ("Prefabs/Yeti", typeof (Rigidbody), typeof (AudioSource), typeof (PlatformYeti));
		PlatformYeti y = yeti.GetComponent<PlatformYeti> ();
		y.walkSpeed = 1.5f;
		y.runSpeed = 4;
		y.mushroomCount = 3;
		Make ("Prefabs/Yeti/Yeti_body", typeof (Animation));
		Make ("Prefabs/Yeti/Yeti_body/Plane10", typeof (MeshRenderer));
		// Enemy boxes share layer 13, as in Gnome.
		Box (Make ("Prefabs/Yeti/Yeti_body/Bip02", V (0, 0.5f), typeof (Rigidbody)), Vector3.zero, V (0.8f, 0.8f, 0.8f), false, 13);
		Box (Make ("Prefabs/Yeti/Yeti_Physic"), V (0, 0.2f), V (1.2f, 2.4f, 1), false, 13);
		foreach (string sound in new string[] { "attackSound", "deathSound", "seeSound" })
			Make ("Prefabs/Yeti/" + sound, typeof (AudioSource));
		// A 3 by 3 by 3 trigger with its five contents half a unit up and an animated door.
		GameObject vault = Box (Make ("Prefabs/Vault", typeof (PlatformVault)), Vector3.zero, V (3, 3, 3), true);
		foreach (string part in new string[] { "pills", "coffee", "coinPack", "coinPackGreen", "dream_catcher" })
			Make ("Prefabs/Vault/" + part, V (0, 0.5f));
		Make ("Prefabs/Vault/vault_door", typeof (Animation));
		GameObject mushroom = Box (Make ("Prefabs/Mushroom", typeof (Rigidbody), typeof (MeshRenderer)), Vector3.zero, V (0.6f, 0.6f, 0.6f), true);

		PlatformPool pool = Make ("PlatformPool", typeof (PlatformPool)).GetComponent<PlatformPool> ();
		// The desert flag reaches only the pool; the unpooled arranger has no desert fields.
		pool.desert = desert;
		pool.cityStart = starts ["city"];
		pool.cityPieces = pieces ["city"];
		pool.forrestStart = starts ["forrest"];
		pool.forrestPieces = pieces ["forrest"];
		pool.snowStart = starts ["snow"];
		pool.snowPieces = pieces ["snow"];
		pool.desertStart = starts ["desert"];
		pool.desertPieces = pieces ["desert"];
		pool.cityStartObject = cityStart;
		pool.gnomeMeelee = melee;
		pool.gnomeRanged = ranged;
		pool.gnomeFlying = flying;
		pool.gnomeWorker = worker;
		pool.yeti = yeti;
		pool.arabian = arabian;
		pool.mummy = mummy;
		pool.vault = vault;
		pool.mushroom = mushroom;
		if (unpooled) {
			PlatformLevelArranger arranger = Make ("LevelArranger", typeof (PlatformLevelArranger)).GetComponent<PlatformLevelArranger> ();
			// Easy and medium city both get the same four pieces and start.
			arranger.cEasy = arranger.cMedium = pieces ["city"];
			arranger.cEasyStart = arranger.cMediumStart = starts ["city"];
			arranger.cityStartPrefab = starts ["city"] [0];
			arranger.forrestprefabs = pieces ["forrest"];
			arranger.forrestStartprefabs = starts ["forrest"];
			arranger.snowprefabs = pieces ["snow"];
			arranger.snowStartprefabs = starts ["snow"];
			arranger.gnomeMelee = melee;
			arranger.gnomeRanged = ranged;
			arranger.gnomeFlying = flying;
			arranger.gnomeWorker = worker;
			arranger.yeti = yeti;
			arranger.vault = vault;
			arranger.hell = hell;
			arranger.cityAmbiance = Make ("Prefabs/CityAmbiance");
			arranger.forrestAmbiance = Make ("Prefabs/ForrestAmbiance");
			arranger.snowAmbiance = Make ("Prefabs/SnowAmbiance");
			arranger.holyMushroom = new Material ();
			arranger.cam = cam;
			// Returns so that only one object named "LevelArranger" is made.
			return;
		}
		// Pooled mode: the arranger takes pieces and enemies from the pool instead of from
		// template fields.
		PlatformLevelArrangerTest pooled = Make ("LevelArranger", typeof (PlatformLevelArrangerTest)).GetComponent<PlatformLevelArrangerTest> ();
		pooled.pool = pool;
		pooled.cam = cam;
	}

	// A 20-unit piece whose ground top is at its pivot's height, with its markers one after another.
	static GameObject Piece (string path, params string[] markers)
	{
		GameObject piece = Make (path);
		// Trigger joints on layer 2: _start at x 0 and _end at x 20, both at y 1.
		foreach (string joint in new string[] { "_start", "_end" })
			Box (Make (path + "/" + joint, V (joint == "_start" ? 0 : 20, 1), typeof (MeshRenderer)), Vector3.zero, Vector3.one, true, 2);
		// Centred at (10, -0.5) with height 1, so the ground spans x 0 to 20 with its top at y 0.
		Box (Make (path + "/_statics/ground"), V (10, -0.5f), V (20, 1, 4), false, 14);
		// Markers go at x 4, 8, 12, 16 for four names; repeated names, such as two "_coin", become
		// sibling objects and the path map keeps only the last.
		for (int i = 0; i < markers.Length; i++)
			Box (Make (path + "/" + markers [i], V (4 + 4 * i, markers [i] == "_Enemy_Flying" ? 3 : markers [i] == "_vault_point" ? 0.7f : 0), typeof (MeshRenderer)), Vector3.zero, Vector3.one, true, 2);
		Make (path + "/coin", V (2, 1), typeof (MeshRenderer));
		return piece;
	}

	// A gnome: its patrol capsule, its body with the ragdoll root, and the right hand that holds an axe.
	static GameObject Gnome (string name, Type script)
	{
		string path = "Prefabs/" + name;
		GameObject gnome = Make (path, typeof (Rigidbody), typeof (AudioSource), script);
		// The script is fetched as PlatformEnemy, and its speed and mushroom count are set by
		// field name on the given script type, so one method serves both gnome scripts.
		PlatformEnemy enemy = gnome.GetComponent<PlatformEnemy> ();
		script.GetField ("walkSpeed").SetValue (enemy, 1.5f);
		script.GetField ("mushroomCount").SetValue (enemy, 3);
		// The pivot stands half a unit above the ground, where the patrol rays expect it.
		Box (Make (path + "/Capsule"), V (0, 0.5f), V (0.8f, 2, 0.8f), false, 13);
		Make (path + "/gnome_body", typeof (Animation));
		Make (path + "/gnome_body/Plane05", typeof (MeshRenderer));
		// The chain from gnome_body down to gnome_root is created by Make's parent recursion at
		// zero local positions.
		string root = path + "/gnome_body/Root_Gizmo/Circle04/Circle01/gnome_root";
		Box (Make (root, V (0, 1), typeof (Rigidbody)), Vector3.zero, V (0.5f, 0.5f, 0.5f), false, 13);
		// The hand sits 0.3 forward and 0.5 up from its lower arm, with every bone between made at
		// zero.
		Make (root + "/gnome_Spine_1/gnome_spine_2/gnome_upper_arm_R/gnome_lower_arm_R/gnome_hand_R", V (0.3f, 0.5f));
		return gnome;
	}
}
