using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlatformTests
{
	/// <summary>
	/// Looked up again on every use, so after a second Scene.Build in the same test it finds the
	/// new scene's character.
	/// </summary>
	static PlatformCharacter Char { get { return Scene.Get<PlatformCharacter> ("Char(Clone)"); } }
	static PlatformPool Pool { get { return Scene.Get<PlatformPool> ("PlatformPool"); } }

	// An object from the pool, put on the props floor (its top at y 0, from x -120 to -80).
	static T Put<T> (GameObject go, float x, float y) where T : class
	{
		go.transform.position = new Vector3 (x, y, 0);
		return go.GetComponent<T> ();
	}

	// The character moved, held there unless it may run; leaving its old contacts unblocks it first.
	static void Place (float x, float y, bool blocked = true)
	{
		Char.transform.position = new Vector3 (x, y, 0);
		// Velocity is cleared so motion from before the move does not carry on at the new place.
		Char.rigidbody.velocity = Vector3.zero;
		Char.isBlocked = true;
		Host.Step ();
		Host.Step ();
		Char.isBlocked = blocked;
	}

	static Transform[] Pieces (string theme)
	{
		// Only root objects count, so the markers and props inside a piece are never taken for
		// pieces.
		List<Transform> pieces = new List<Transform> (System.Array.FindAll (Scene.All<Transform> (), t => t.parent == null && t.name.StartsWith (theme) && t.name.EndsWith ("(Clone)")));
		// Sorted by x, so neighbours in the array are neighbours in the level and index 0 is the
		// leftmost piece.
		pieces.Sort ((a, b) => a.position.x.CompareTo (b.position.x));
		return pieces.ToArray ();
	}

	/// <summary>
	/// Counts direct children only, since iterating a Transform yields its immediate children;
	/// deeper markers are not seen.
	/// </summary>
	static int Markers (Transform[] pieces, string marker)
	{
		int n = 0;
		foreach (Transform piece in pieces)
			foreach (Transform child in piece)
				if (child.name == marker)
					n++;
		return n;
	}

	[Fact]
	public void P1_TheArrangerChainsTheDaysPiecesWithEnemiesVaultsAndHolyMushrooms ()
	{
		// A fixed seed keeps the count of pieces and of each marker the same on every run.
		Scene.Build ("platform", "GameDay=7", unpooled: true, seed: 3);
		Host.Wait (0.2f);
		PlatformLevelArranger arranger = Scene.Get<PlatformLevelArranger> ("LevelArranger");
		Transform[] pieces = Pieces ("snow");
		Assert.InRange (pieces.Length, 8, 10);
		Assert.Equal ("snowStart(Clone)", pieces [0].name);
		for (int i = 1; i < pieces.Length; i++)
			Assert.Equal (pieces [i - 1].Find ("_end").position.x, pieces [i].Find ("_start").position.x, 3);
		// Each marker kind must occur at least once, or the equal counts below would hold
		// trivially at zero.
		Assert.True (Markers (pieces, "_enemy_spawn") > 0 && Markers (pieces, "_Enemy_Meelee") > 0 && Markers (pieces, "_Enemy_Ranged") > 0);
		Assert.Equal (Markers (pieces, "_enemy_spawn"), Scene.All<PlatformYeti> ().Length);
		Assert.Equal (Markers (pieces, "_Enemy_Meelee"), Scene.All<PlatformGnomeMelee> ().Length);
		Assert.Equal (Markers (pieces, "_Enemy_Ranged"), Scene.All<PlatformGnomeRanged> ().Length);
		foreach (PlatformVault vault in Scene.All<PlatformVault> ())
			Assert.Contains (pieces, p => p.Find ("_vault_point") != null && (p.Find ("_vault_point").position + new Vector3 (0, -0.7f, 1) - vault.transform.position).magnitude < 0.01f);
		// Day 7 is snowy and holy.
		Assert.True (Scene.Find ("Snowing"));
		Assert.Equal (-15, arranger.cam.min_y);
		Assert.Equal (21.5f, Char.fullMantarCount);
		// Same, not Equal: every piece uses the arranger's own holy material object.
		Assert.All (pieces, p => Assert.Same (arranger.holyMushroom, p.Find ("coin").renderer.material));

		// A second build in the same test shows that the tutorial keeps none of day 7's snow or
		// holy count.
		Scene.Build ("platform", tutorial: true, unpooled: true);
		Host.Wait (0.5f);
		Assert.Empty (Pieces ("forrest"));
		Assert.Equal (10, Char.fullMantarCount);
		Assert.Null (Scene.Find ("Snowing"));
	}

	[Theory]
	[InlineData (1, true, false)]
	[InlineData (3, false, false)]
	[InlineData (7, false, true)]
	public void ThePlatformThemeFollowsTheDay (int day, bool city, bool snow)
	{
		Scene.Build ("platform", "GameDay=" + day);
		Assert.Equal (city, Pool.city);
		Assert.Equal (snow, Pool.snow);
		Assert.Equal (snow, Scene.Find ("Snowing") != null);
		Assert.Equal (city ? 8 : -25, Scene.Get<PlatformCameraControl> ("Main Camera").min_y);
	}

	[Fact]
	public void P2_ThePooledArrangerTakesPiecesEnemiesAndMushroomsFromThePool ()
	{
		Scene.Build ("desert", seed: 3);
		Host.Wait (3);
		// On day 1 the city start object opens the level, even in the desert.
		Assert.True (Scene.Find ("CityStart"));
		Transform[] pieces = Pieces ("desert");
		Assert.True (Markers (pieces, "_enemy_arab") > 0 && Markers (pieces, "_enemy_mummy") > 0);
		// Arabs and mummies share the melee gnome type, so they are told apart by their clone
		// names.
		Assert.Equal (Markers (pieces, "_enemy_arab"), System.Array.FindAll (Scene.All<PlatformGnomeMelee> (), g => g.name == "Arabian(Clone)").Length);
		Assert.Equal (Markers (pieces, "_enemy_mummy"), System.Array.FindAll (Scene.All<PlatformGnomeMelee> (), g => g.name == "MummyClone(Clone)").Length);
		Assert.Empty (Scene.All<PlatformYeti> ());
		Rigidbody[] mushrooms = System.Array.FindAll (Scene.All<Rigidbody> (), r => r.name == "Mushroom(Clone)");
		Assert.Equal (Markers (pieces, "_coin") + 2, mushrooms.Length);
		Transform[] all = Scene.All<Transform> ();
		// Each mushroom is frozen in place, with no gravity, on some _coin marker within 0.01.
		Assert.All (mushrooms, m => Assert.True (m.isKinematic && !m.useGravity && System.Array.Exists (all, t => t.name == "_coin" && (t.position - m.transform.position).magnitude < 0.01f)));
		Assert.Equal (8, Scene.Get<PlatformCameraControl> ("Main Camera").min_y);
		// From day 7 the desert still draws gnomes, never yetis.
		Scene.Build ("desert", "GameDay=8");
		Host.Wait (3);
		Assert.Empty (Scene.All<PlatformYeti> ());
	}

	[Fact]
	public void P3_AMeleeGnomePatrolsIsStompedAndKnockedDownAndAttacks ()
	{
		Scene.Build ("platform");
		Host.Step ();
		GameManager gm = Scene.Gm;
		// At y 0.5 the gnome is just above the floor's top at y 0.
		PlatformGnomeMelee gnome = Put<PlatformGnomeMelee> (Pool.SpawnGnomeMeelee (), -119, 0.5f);
		// Sent left from x -119, it reaches the floor's end at -120 within the second and must
		// turn.
		gnome.direction = Vector3.left;
		Host.Wait (1);
		// It turns at the floor's end.
		Assert.Equal (1, gnome.direction.x);
		Assert.Equal (1.5f, gnome.rigidbody.velocity.x, 1);
		// Dropped from y 5, 0.3 ahead of the moving gnome, the character lands on it.
		Place (gnome.transform.position.x + 0.3f, 5);
		Host.Wait (1);
		Assert.True (gnome.isDead);
		Assert.True (Char.transform.position.y > 3);
		Assert.Equal (1, gm.activeMissions [1].temp);
		Assert.Equal ("1 OF 3", Scene.Label ("mission-count"));
		// The stomp releases three mushrooms that are no longer kinematic.
		Assert.Equal (3, System.Array.FindAll (Scene.All<Rigidbody> (), r => r.name == "Mushroom(Clone)" && !r.isKinematic).Length);
		// After 5.5 s the body is off, and the pool hands the same object back with isDead reset.
		Host.Wait (5.5f);
		Assert.False (gnome.gameObject.activeSelf);
		Assert.Same (gnome.gameObject, Pool.SpawnGnomeMeelee ());
		Assert.False (gnome.isDead);

		Put<PlatformGnomeMelee> (gnome.gameObject, -115, 0.5f);
		// Moving Ass onto the gnome knocks it down, which counts as a second kill for mission slot
		// 1.
		Scene.Find ("Ass").transform.position = new Vector3 (-115, 0, 0);
		Host.Wait (0.05f);
		Assert.True (gnome.isDead);
		Assert.Equal (1, Scene.Get<PlatformAss> ("Ass").enemiesDown);
		Assert.Equal (2, gm.activeMissions [1].temp);

		PlatformGnomeMelee other = Put<PlatformGnomeMelee> (Pool.SpawnGnomeMeelee (), -110, 0.5f);
		// Unblocked and 3 units from a live gnome, the character is killed by its attack within a
		// second.
		Place (-113, 0, false);
		Host.Wait (1);
		Assert.True (Char.isDead);
	}

	[Fact]
	public void OnlyAFastFallStompsAnEnemy ()
	{
		Scene.Build ("platform");
		Host.Step ();
		PlatformGnomeMelee gnome = Put<PlatformGnomeMelee> (Pool.SpawnGnomeMeelee (), -115, 0.5f);
		gnome.isTut = true;
		// From 2.6 the fall is too slow to stomp; the drop from 6 below is fast enough.
		Place (-115, 2.6f);
		Host.Wait (0.5f);
		Assert.False (gnome.isDead);
		Place (-115, 6);
		Host.Wait (1);
		Assert.True (gnome.isDead);
	}

	[Fact]
	public void P4_ARangedGnomeThrowsAxesAndCountsForMissionsFourAndFive ()
	{
		Scene.Build ("platform", "Mission2=4");
		Host.Step ();
		PlatformGnomeRanged gnome = Put<PlatformGnomeRanged> (Pool.SpawnGnomeRanged (), -115, 0.5f);
		Place (-111, 0);
		Host.Wait (0.3f);
		GameObject axe = Scene.Find ("Axe(Clone)");
		// At 0.3 s the axe is still in the gnome's right hand; by 0.8 s it flies free to the
		// right.
		Assert.Equal ("gnome_hand_R", axe.transform.parent.name);
		Host.Wait (0.5f);
		Assert.Null (axe.transform.parent);
		Assert.True (axe.rigidbody.velocity.x > 5);
		Host.Wait (1.5f);
		// Unity's == reports a destroyed object as null, so this checks that the axe has been
		// destroyed.
		Assert.True (axe == null);
		// With no walk speed the gnome stays under the drop point.
		gnome.walkSpeed = 0;
		Assert.True (gnome.attacking);
		Place (gnome.transform.position.x, 4);
		Host.Wait (1);
		Assert.True (gnome.isDead);
		// A gnome stomped mid-throw stays attacking, but a dead one kills nobody.
		Assert.False (Char.isDead);
		Assert.Equal (1, Scene.Gm.activeMissions [1].temp);
		Assert.Equal (1, Scene.Gm.activeMissions [2].temp);
	}

	[Fact]
	public void P5_AYetiWalksRunsAtTheCharacterAttacksAndCountsForMissionSeven ()
	{
		Scene.Build ("platform", "Mission2=5");
		Host.Step ();
		PlatformYeti yeti = Put<PlatformYeti> (Pool.SpawnYeti (), -115, 1);
		// A tagged collider under the body shows whether the pool turns tagged colliders back on.
		GameObject tagged = new GameObject ("hit");
		tagged.AddComponent<Collider> ();
		tagged.tag = "platformYeti";
		tagged.transform.parent = yeti.transform.Find ("Yeti_body");
		Host.Wait (0.5f);
		Assert.Equal (1.5f, yeti.rigidbody.velocity.x, 1);
		Place (yeti.transform.position.x + 5, 0);
		Host.Wait (0.5f);
		// With the character 5 units ahead, the yeti runs at 4 instead of walking at 1.5.
		Assert.Equal (4, yeti.rigidbody.velocity.x, 1);
		Host.Wait (1);
		Assert.True (yeti.attacking);
		Place (yeti.transform.position.x + 0.9f, 0);
		// Place has already run two steps, which is enough for the yeti's attack to kill.
		Assert.True (Char.isDead);
		// Told that the character died, the yeti stops its attack.
		Host.Wait (0.3f);
		Assert.False (yeti.attacking);
		Scene.Find ("Ass").transform.position = yeti.transform.position;
		Host.Wait (0.05f);
		Assert.True (yeti.isDead);
		Assert.Equal (1, Scene.Gm.activeMissions [2].temp);
		// The body goes back to the pool; given out again, it has its tagged colliders on.
		Host.Wait (6);
		Assert.Same (yeti.gameObject, Pool.SpawnYeti ());
		Assert.True (tagged.collider.enabled);
	}

	static PlatformVault VaultWithCharacter ()
	{
		PlatformVault vault = Put<PlatformVault> (Pool.SpawnVault (), -115, 0);
		// The vault gets the same depth of 1 that the arranger gives it.
		vault.transform.position = new Vector3 (-115, 0, 1);
		Host.Step ();
		Place (-115, 0);
		Host.Step ();
		Host.Step ();
		// Held still, the character stays on the vault for the rest of the test.
		Char.isBlocked = true;
		return vault;
	}

	[Fact]
	public void P6_AVaultCountsAsFoundAndAKeyOpensItForAGift ()
	{
		Scene.Build ("platform", "Keys=1 Mission0=3");
		Host.Step ();
		GameManager gm = Scene.Gm;
		PlatformVault vault = VaultWithCharacter ();
		Assert.Same (vault.gameObject, Char.activeVault);
		Assert.Equal (1, gm.activeMissionsDone [2]);
		// A seed whose first roll gives a red pack.
		int seed = 0, roll;
		// Finds the first seed whose first roll of Range(0, 101) falls in 80..99, which is the red
		// pack's band.
		do {
			UnityEngine.Random.seed = ++seed;
			roll = UnityEngine.Random.Range (0, 101);
		} while (roll < 80 || roll == 100);
		// Reseeded, so the vault's own first roll repeats that value.
		UnityEngine.Random.seed = seed;
		Scene.Tap ("key-button");
		Assert.Equal (0, gm.Keys);
		Assert.Null (Scene.Find ("key-button"));
		Assert.Equal (1, gm.activeMissionsDone [0]);
		Host.Wait (2.2f);
		Assert.Contains (gm.TotalMushrooms, new int[] { 1500, 2000, 2500 });
		Assert.Equal (gm.TotalMushrooms + " MUSHROOMS", Scene.Label ("gift-count"));
		Assert.Equal (gm.TotalMushrooms.ToString (), Scene.Label ("shroom-count"));
		Host.Wait (3);
		Assert.False (Scene.Get<UILabel> ("gift-count").enabled);
		// Placed turned, as the arranger places it, and given out again, the door keeps to the vault.
		vault.transform.rotation = Quaternion.Euler (270, 180, 0);
		vault.gameObject.SetActive (false);
		vault.gameObject.SetActive (true);
		// |w| near 1 means an identity local rotation, whichever sign the quaternion has.
		Assert.Equal (1, System.Math.Abs (vault.transform.Find ("vault_door").localRotation.w), 3);
	}

	[Fact]
	public void TheVaultsGiftFollowsItsRoll ()
	{
		// A thousand keys are enough for the 300 openings.
		Scene.Build ("platform", "Keys=1000");
		Host.Step ();
		GameManager gm = Scene.Gm;
		PlatformVault vault = VaultWithCharacter ();
		HashSet<string> seen = new HashSet<string> ();
		for (int seed = 0; seed < 300; seed++) {
			UnityEngine.Random.seed = seed;
			int roll = UnityEngine.Random.Range (0, 101);
			// Seeded a second time, so OpenVault draws the same roll that was just read.
			UnityEngine.Random.seed = seed;
			int pills = gm.Pills, coffees = gm.Coffees, green = gm.GreenMushrooms, red = gm.TotalMushrooms;
			// StartCoroutine runs up to the first yield at once, so the gift is already granted
			// when it is read on the next line.
			vault.StartCoroutine (vault.OpenVault ());
			string gift = gm.Pills > pills ? "pill" : gm.Coffees > coffees ? "coffee" : gm.GreenMushrooms > green ? "green" : gm.TotalMushrooms > red ? "red" : "none";
			// 0..19 pill, 20..24 green, 25..69 coffee, 80..99 red; 70..79 and 100 give nothing.
			Assert.Equal (roll < 20 ? "pill" : roll < 25 ? "green" : roll < 70 ? "coffee" : roll >= 80 && roll < 100 ? "red" : "none", gift);
			if (gift == "green")
				Assert.InRange (gm.GreenMushrooms - green, 4, 7);
			if (gift == "red")
				Assert.Contains (gm.TotalMushrooms - red, new int[] { 1500, 2000, 2500 });
			seen.Add (gift);
		}
		// The 300 seeds reach all five outcomes, including the empty one.
		Assert.Equal (5, seen.Count);
		Assert.True (Scene.Find ("pill-button") && Scene.Find ("coffee-button"));
	}

	[Fact]
	public void P7_TheHellTakesFallenGnomesForMissionTwentyOneFreezesBodiesAndDestroysBarrels ()
	{
		Scene.Build ("platform", "Mission0=6");
		Host.Step ();
		PlatformGnomeMelee gnome = Put<PlatformGnomeMelee> (Pool.SpawnGnomeMeelee (), -115, 0.5f);
		gnome.isTut = true;
		Place (-115, 6);
		Host.Wait (1);
		Assert.True (gnome.isDead);
		// Moving the body's root bone down to y -40 takes the fallen gnome into the hell.
		gnome.transform.Find ("gnome_body/Root_Gizmo/Circle04/Circle01/gnome_root").position = new Vector3 (-115, -40, 0);
		Host.Wait (0.1f);
		Assert.False (gnome.gameObject.activeSelf);
		Assert.Equal (1, Scene.Gm.activeMissions [0].temp);
		// At y -40 the barrel is destroyed, and the character who falls there is frozen as
		// kinematic.
		Scene.Find ("Barrel(Clone)").transform.position = new Vector3 (-81, -40, 0);
		Place (-100, -40);
		Host.Wait (0.1f);
		Assert.Null (Scene.Find ("Barrel(Clone)"));
		Assert.True (Char.rigidbody.isKinematic);
	}

	[Fact]
	public void P8_AZoomPointNearTheMiddleOfTheViewPullsTheCameraBack ()
	{
		Scene.Build ("platform", "GameDay=3");
		Host.Step ();
		PlatformCameraControl cam = Scene.Get<PlatformCameraControl> ("Main Camera");
		Assert.Equal (10, cam.z_distance);
		// At x -88 the character is near a zoom point, so the camera pulls back to 15 and sits at
		// z -15.
		Place (-88, 0);
		Host.Wait (0.1f);
		Assert.Equal (15, cam.z_distance);
		Assert.Equal (-15, cam.transform.position.z, 1);
		Place (-115, 0);
		Host.Wait (0.1f);
		Assert.Equal (10, cam.z_distance);
	}

	[Fact]
	public void P9_ThePropsSlideBreakResetCycleAndBlock ()
	{
		Scene.Build ("platform");
		Host.Step ();
		Transform slider = Scene.Find ("Sliding/platform").transform;
		Host.Wait (1);
		Assert.Equal (-104, slider.position.x, 1);
		Place (slider.position.x, 3.3f);
		Host.Wait (0.1f);
		// On the slider the character becomes its child, so it keeps its offset while the slider
		// moves.
		Assert.Same (slider, Char.transform.parent);
		float offset = Char.transform.position.x - slider.position.x;
		Host.Wait (0.5f);
		Assert.Equal (offset, Char.transform.position.x - slider.position.x, 1);

		Place (-98, 5);
		Host.Wait (1.5f);
		Assert.False (Scene.Find ("Fragile").rigidbody.isKinematic);
		Assert.True (Scene.Find ("Fragile").transform.position.y < 3);

		Assert.Null (Scene.Find ("Thunder"));
		Assert.Null (Scene.Find ("CannonBall"));
		HashSet<Texture> shown = new HashSet<Texture> ();
		// Twelve steps show three different textures on the shock plane.
		for (int i = 0; i < 12; i++) {
			shown.Add (Scene.Find ("ShockPlane").renderer.material.mainTexture);
			Host.Step ();
		}
		Assert.Equal (3, shown.Count);

		GameObject ice = Scene.Find ("IceBlock");
		Transform piece = ice.transform.Find ("buz1");
		// Reactivation resets the moved piece to local x 0.5 and turns its renderer back on.
		piece.localPosition = new Vector3 (5, 5, 5);
		ice.SetActive (false);
		Assert.False (piece.renderer.enabled);
		ice.SetActive (true);
		Assert.True (piece.renderer.enabled);
		Assert.Equal (0.5f, piece.localPosition.x);

		// Left free to run, the character is blocked again between x -87 and -86.
		Place (-88, 0, false);
		Host.Wait (1);
		Assert.True (Char.isBlocked);
		Assert.InRange (Char.transform.position.x, -87, -86);
	}

	[Fact]
	public void P10_APlayAtAnHourMissionCompletesWhenTheLevelLoadsAtThatHour ()
	{
		int hour = System.DateTime.Now.Hour;
		// First the next hour, which wraps from 23 to 0 and is never the current one, then the
		// current hour.
		foreach (int number in new int[] { (hour + 1) % 24, hour }) {
			Scene.Build ("platform", "Mission0=7", begin: false);
			GameObject arranger = Scene.Find ("LevelArranger");
			// The arranger is off during Begin, so the mission number is set before its check runs
			// on activation.
			arranger.SetActive (false);
			Host.Begin ();
			Scene.Gm.activeMissions [0].number = number;
			arranger.SetActive (true);
			Assert.Equal (number == hour ? 1 : 0, Scene.Gm.activeMissionsDone [0]);
		}
		Assert.Equal ("PLAY AT " + hour + " O'CLOCK", Scene.Label ("temp-mission-text"));
	}

	[Fact]
	public void MissionsSkipDoneOnesShowTheirCountAndAreNotHandedOutTwice ()
	{
		Scene.Build ("platform", "NextMission=9");
		GameManager gm = Scene.Gm;
		Assert.Equal (1, gm.FindMissionIndex (4));
		// ChangeTemp returns the new count, 2 here.
		Assert.Equal (2, gm.ChangeTemp (1, 2));
		Assert.Equal ("2 OF 3", Scene.Label ("mission-count"));
		gm.CompleteMission (4);
		Assert.Equal (-1, gm.FindMissionIndex (4));
		Assert.Equal ("STOMP 3 ENEMIES", Scene.Label ("temp-mission-text"));
		// The list's next one is a stomp mission again, then come the slots' own types: the new one
		// is the open-a-vault mission.
		ActiveMission am = gm.GetNewForCompleted (1);
		Assert.Equal (11, am.type);
		Assert.Equal (0, am.temp);
		Assert.Equal (1, gm.FindMissionIndex (11));
		Assert.Equal ("OPEN 1 VAULTS", gm.GetMissionText (1));
	}

	[Fact]
	public void G1_GameDataHandlerIsOnTheGameManagerAndStaysSwitchedOff ()
	{
		Scene.Build ("trip");
		Assert.NotNull (Scene.Get<GameDataHandler> ("GameManager"));
		Assert.False (GameDataHandler.IsUsed ());
		// Switched off, adding leaves the count at 10, and the getters give fixed answers.
		GameDataHandler.AddMorMantar (5);
		Assert.Equal (10, GameDataHandler.GetMorMantar ());
		Assert.Equal (1000, GameDataHandler.GetKirmiziMantar ());
		Assert.Equal (3, GameDataHandler.GetLevelStatus (2));
		Assert.True (GameDataHandler.IsShopItemOwned ("costume"));
	}
}
