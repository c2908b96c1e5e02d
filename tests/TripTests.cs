/*
 * Drives the trip scene through Scene.Build and the Host clock, then checks the game state, UI
 * labels and transforms it leaves behind. Each build resets the engine and PlayerPrefs, so a prefs
 * string such as "GameDay=3" is the only state carried in, and tests that build twice start clean.
 * DropCharacter pushes the character far below the run so a test can reach its death and the
 * results screen.
 */
using UnityEngine;
using Xunit;

public class TripTests
{
	/// <summary>
	/// Prefix for the first mission's widgets, joined with child names such as "tmp-count", "bg"
	/// and "text".
	/// </summary>
	const string holder = "UI Root (2D)/Missions/mission-1-holder/";

	/// <summary>
	/// Looked up on each use, so after a second Scene.Build in the same test it points at the new
	/// scene's object.
	/// </summary>
	static Transform Char { get { return Scene.Find ("Char").transform; } }
	static D3TripUIController Ui { get { return Scene.Get<D3TripUIController> ("UI Controller"); } }

	static void DropCharacter ()
	{
		// Keeps the run distance in x and drops only y; the tests that call this then wait several
		// seconds for the death and results.
		Char.position = new Vector3 (Char.position.x, -40, 0);
	}

	[Fact]
	public void T1_SegmentsAreChainedAheadByDifficultyAndMushroomsThatLeaveTheViewGoBack ()
	{
		Scene.Build ("trip");
		Host.Wait (6);
		// Mushrooms that leave the view in the first 5 s stay where they are; these leave it later.
		TripCoin[] early = System.Array.FindAll (Scene.All<TripCoin> (), c => c.transform.position.x > 60);
		Host.Wait (3);
		// At 9 s no difficulty-1 segment has been placed yet, but by 19 s one has.
		Assert.False (Scene.Find ("Segment1a(Clone)") || Scene.Find ("Segment1b(Clone)"));
		Host.Wait (10);
		Assert.True (Scene.Find ("Segment1a(Clone)") || Scene.Find ("Segment1b(Clone)"));
		// The arranger's next start point stays 15 to 45 units ahead of the character, so segments
		// are laid before they are reached.
		Assert.InRange (Scene.Get<D3LevelArranger> ("LevelArranger").startVector.x - Char.position.x, 15, 45);
		// 34.64 is half the 69.28-wide view, so this is the camera's left edge less 0.5; with the
		// camera at x = 100 it gives 64.86.
		float left = Scene.Find ("Main Camera").transform.position.x - 34.64f - 0.5f;
		Assert.DoesNotContain (early, c => c.gameObject.activeSelf && c.transform.position.x < left);
		// At least one early mushroom is active again ahead of the character, so it was moved
		// forward rather than left behind.
		Assert.Contains (early, c => c.gameObject.activeSelf && c.transform.position.x > Char.position.x);
	}

	[Fact]
	public void T2_MushroomsAreCountedAndFinishMissionOneWithOneBanner ()
	{
		Scene.Build ("trip");
		Host.Wait (20);
		Assert.InRange (Ui.collectedMantar, 10, 100);
		Assert.Equal (Ui.collectedMantar.ToString (), Scene.Label ("mantar-count"));
		// A 1 in slot 0 marks the first mission as done.
		Assert.Equal (1, Scene.Gm.activeMissionsDone [0]);
		Assert.Equal ("COMPLETED", Scene.Label (holder + "tmp-count"));
		Assert.Equal ("finished-bg", Scene.Find (holder + "bg").GetComponent<UISprite> ().spriteName);
		// Later pickups do not bring the banner back.
		Assert.Equal (250, Scene.Find ("temp-mission").transform.localPosition.y);
	}

	[Fact]
	public void T2_AHolyTripCountsEachMushroomTwice ()
	{
		Scene.Build ("trip");
		Host.Wait (8);
		int plain = Ui.collectedMantar;
		// Same default seed and a fresh reset, so both runs should meet the same mushrooms in 8 s
		// and differ only by GameDay.
		Scene.Build ("trip", "GameDay=7");
		Host.Wait (8);
		Assert.True (plain > 0);
		Assert.Equal (2 * plain, Ui.collectedMantar);
	}

	[Fact]
	public void T3_ATapJumpsAndThePauseButtonAndEscapeTogglePause ()
	{
		Scene.Build ("trip");
		Host.Wait (2);
		Host.Tap (new Vector2 (480, 320));
		Host.Step ();
		// One step after the tap the character already moves up at more than 5 units per second.
		Assert.True (Char.rigidbody.velocity.y > 5);
		Host.Wait (3);
		Scene.Tap ("pause-button");
		// Pause stops time fully, and one Escape press with a step restores it and removes the
		// home button.
		Assert.Equal (0, Time.timeScale);
		Assert.Equal ("play-icon", Scene.Get<UISprite> ("pause-icon").spriteName);
		Assert.True (Scene.Find ("home-button"));
		Assert.Equal ("DAY 1", Scene.Label ("day-text"));
		Host.Key ("Escape");
		Host.Step ();
		Assert.Equal (1, Time.timeScale);
		Assert.Equal ("pause-icon", Scene.Get<UISprite> ("pause-icon").spriteName);
		Assert.Null (Scene.Find ("home-button"));
	}

	[Fact]
	public void T4_TheBossRunsOnEarlyDaysKeepsPaceAndTurnsWhenTheCharacterDies ()
	{
		Scene.Build ("trip");
		Host.Wait (1);
		GameObject boss = Scene.Find ("Boss");
		Assert.True (boss.animation.IsPlaying ("boss_run"));
		Assert.True (boss.rigidbody.useGravity);
		float gap = Char.position.x - boss.transform.position.x;
		Host.Wait (5);
		// Over 5 s the gap to the boss changes by no more than 0.5 units.
		Assert.InRange (Char.position.x - boss.transform.position.x, gap - 0.5f, gap + 0.5f);
		DropCharacter ();
		Host.Wait (6);
		Assert.True (Char.GetComponent<D3TripCharacter> ().isDead);
		// A quaternion y component above 0.9 means a turn of more than about 128 degrees about y.
		Assert.True (System.Math.Abs (boss.transform.rotation.y) > 0.9f);
	}

	[Fact]
	public void T4_TheBossFliesFromDayThree ()
	{
		Scene.Build ("trip", "GameDay=3");
		Host.Step ();
		GameObject boss = Scene.Find ("Boss");
		Assert.True (boss.animation.IsPlaying ("boss_flight"));
		Assert.False (boss.rigidbody.useGravity);
		Assert.False (boss.transform.Find ("Physical").collider.enabled);
		Assert.Equal (1.5f, boss.transform.localScale.x);
	}

	[Fact]
	public void T5_TheDaysResultsGiveBonusRecordsLevelUpGiftCostumeAndANewMission ()
	{
		// MetersRecord=5 is beaten by any run, MushroomRecord=1000 is not, so only the meters
		// record label appears.
		Scene.Build ("trip", "GameDay=3 Level=2 MetersRecord=5 MushroomRecord=1000 CostumeIndex=3");
		Host.Wait (20);
		int collected = Ui.collectedMantar;
		DropCharacter ();
		Host.Wait (20);
		GameManager gm = Scene.Gm;
		// Day 3 ends as day 4: a bonus of 0.6 of the mushrooms.
		int bonus = Mathf.RoundToInt (collected * 0.6f);
		Assert.Equal (4, gm.GameDay);
		Assert.Equal (4, gm.DayRecord);
		Assert.Equal (bonus.ToString (), Scene.Label ("day-bonus"));
		Assert.Equal (Char.GetComponent<D3TripCharacter> ().meters, gm.MetersRecord);
		Assert.True (Scene.Find ("meters-record"));
		Assert.Equal (1000, gm.MushroomRecord);
		Assert.Null (Scene.Find ("collected-record"));
		// The finished mission makes Level 3: shown level 2, a gift of 235 rounded down to 200, and the
		// first costume.
		Assert.Equal (3, gm.Level);
		Assert.Equal ("2", Scene.Label ("level-count"));
		Assert.Equal ("200", Scene.Label ("gift-count"));
		// With collected = 50 the bonus is 30 and the total 50 + 30 + 200 = 280, as the prefs
		// start with no mushrooms.
		Assert.Equal (collected + bonus + 200, gm.TotalMushrooms);
		Assert.True (gm.BuyCostume);
		// The stored CostumeIndex of 3 is replaced by the first costume once it is unlocked.
		Assert.Equal (0, gm.CostumeIndex);
		Assert.True (Scene.Find ("newCostume"));
		Assert.Equal ("OPEN 1 VAULTS", Scene.Label (holder + "text"));
		Assert.Equal (0, gm.activeMissionsDone [0]);
		Assert.Equal (Vector3.zero.y, Scene.Find ("NextDay").transform.localPosition.y);
	}

	[Fact]
	public void T5_TheNextShopAndHomeButtonsLoadTheirLevels ()
	{
		Scene.Build ("trip");
		Host.Wait (1);
		DropCharacter ();
		Host.Wait (12);
		Scene.Tap ("next-button");
		Host.Wait (2);
		// Next loads level 2; the shop button there loads level 4.
		Assert.Equal (2, Application.loadedLevel);
		Scene.Tap ("shop-button");
		Host.Wait (1);
		Assert.Equal (4, Application.loadedLevel);
		Scene.Build ("trip");
		Host.Wait (1);
		Scene.Tap ("pause-button");
		Scene.Tap ("home-button");
		Host.Wait (1);
		Assert.Equal (1, Application.loadedLevel);
		// Going home from the pause menu also sets the time scale back to 1.
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void T6_TheTutorialShowsItsHintsInOrderWhileTimeIsSlowed ()
	{
		Scene.Build ("trip", "Level=2", tutorial: true);
		Host.Wait (0.9f);
		Assert.Null (Scene.Find ("tut1-hint"));
		Host.Wait (0.2f);
		// Time is slowed to 0.0001, not stopped, while the hint is shown.
		Assert.Equal (0.0001f, Time.timeScale);
		Host.Wait (0.5f);
		Assert.True (Scene.Find ("tut1-hint"));
		// The guide's idle clip steps by real time while the game is slowed.
		Assert.InRange (Scene.Find ("dayi").animation ["idle"].time, 0.3f, 0.7f);
		Host.Wait (1);
		// After a second the OK button has faded fully in, to 2 decimal places.
		Assert.Equal (1, Scene.Get<UIWidget> ("OK").color.a, 2);
		Scene.Tap ("OK");
		Assert.Null (Scene.Find ("tut1-hint"));
		Host.Wait (0.6f);
		Assert.Equal (1, Time.timeScale);
		Assert.Null (Scene.Find ("tut2-hint"));
		Host.Wait (2.1f);
		Assert.Equal (0.0001f, Time.timeScale);
		Host.Wait (0.5f);
		Assert.True (Scene.Find ("tut2-hint"));
		Assert.Null (Scene.Find ("tut3-hint"));
		Scene.Tap ("OK");
		Host.Wait (20);
		DropCharacter ();
		Host.Wait (8);
		// The third hint appears only after the character dies.
		Assert.True (Scene.Find ("tut3-hint"));
		Scene.Tap ("OK");
		Host.Wait (10);
		// The finished mission reaches the first costume's level; the tutorial shows no costume but
		// ends its results.
		Assert.Equal (0, Scene.Gm.CostumeIndex);
		Assert.Equal (Vector3.zero.y, Scene.Find ("NextDay").transform.localPosition.y);
	}

	[Fact]
	public void T7_CameraShakeJittersTheCameraAndFlashesTheVignette ()
	{
		Scene.Build ("trip");
		Host.Wait (0.5f);
		GameObject cam = Scene.Find ("Main Camera");
		cam.SendMessage ("StartShake");
		Host.Wait (0.1f);
		Assert.NotEqual (0, cam.transform.rotation.x);
		// The vignette flashes during the shake, is back to zero by 0.7 s, and flashes again by
		// 1.7 s.
		Assert.InRange (Scene.Get<UIWidget> ("vignette").color.a, 0.15f, 0.5f);
		Assert.True (cam.audio.isPlaying);
		Host.Wait (0.6f);
		Assert.InRange (Scene.Get<UIWidget> ("vignette").color.a, -0.01f, 0.01f);
		Host.Wait (1);
		Assert.InRange (Scene.Get<UIWidget> ("vignette").color.a, 0.05f, 0.5f);
		// Stopped and started again, the shake repeats 1.5 s after the new start only.
		cam.SendMessage ("StopShake");
		Host.Wait (0.1f);
		cam.SendMessage ("StartShake");
		Host.Wait (1.3f);
		// At 1.3 s after the restart the vignette is still clear, so the first start's cycle no
		// longer counts.
		Assert.Equal (0, Scene.Get<UIWidget> ("vignette").color.a, 2);
		Host.Wait (0.3f);
		Assert.InRange (Scene.Get<UIWidget> ("vignette").color.a, 0.05f, 0.5f);
	}

	[Fact]
	public void T8_TheWhiteScreenFadesOutAtTheStartAndInWhenAsked ()
	{
		Scene.Build ("trip");
		Renderer white = Scene.Find ("WhiteScreen").renderer;
		Assert.True (white.enabled);
		Assert.Equal (1, white.material.color.a);
		Host.Wait (0.5f);
		// Alpha runs from 1 to about half by 0.5 s, and the renderer is off by 1.1 s.
		Assert.InRange (white.material.color.a, 0.3f, 0.7f);
		Host.Wait (0.6f);
		Assert.False (white.enabled);
		Scene.Get<WhiteScreen> ("WhiteScreen").EnableWhite (0.5f);
		Assert.True (white.enabled);
		Host.Wait (0.6f);
		// EnableWhite(0.5) turns the renderer back on and fades it to full white within 0.6 s.
		Assert.Equal (1, white.material.color.a, 2);
	}

	[Fact]
	public void T9_TheBannerIsAskedOfTheAdStandInUnlessAdsAreRemoved ()
	{
		// Scene.Log captures console output from the build and one step.
		Assert.Contains ("failed : no ad network", Scene.Log (() => { Scene.Build ("trip"); Host.Step (); }));
		Assert.DoesNotContain ("failed", Scene.Log (() => { Scene.Build ("trip", "AdsRemoved=1"); Host.Step (); }));
	}

	[Fact]
	public void TheTripCameraLaysOutTheRunFromItsFrustum ()
	{
		Scene.Build ("trip");
		Host.Step ();
		// 40 units from the camera at 60 degrees the view is 46.19 high: the first segment starts at
		// its bottom edge.
		GameObject first = Scene.Find ("Segment0a(Clone)") ?? Scene.Find ("Segment0b(Clone)");
		// 40 × tan 30° = 23.09, half of the 46.19 view height; the 69.28 width is 1.5 times that
		// height.
		Assert.Equal (-23.09f, first.transform.position.y, 2);
		Host.Wait (5);
		// The camera holds the character 5 units inside the left edge: half of 69.28, less 5.
		Transform bone = Char.Find ("Goblin/Fukko_Root_Control/Fukko_Up_Body_Control/Fukko_Hip_Control/Fukko_RootBone");
		// 34.64 − 5 = 29.64, inside the 29.4 to 29.9 range.
		Assert.InRange (Scene.Find ("Main Camera").transform.position.x - bone.position.x, 29.4f, 29.9f);
	}
}
