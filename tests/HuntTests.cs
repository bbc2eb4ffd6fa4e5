/*
 * Plays whole hunts through Host.Begin and Host.Run, then checks the scene through Find paths and
 * shared statics. xUnit builds a new instance for each test, so the constructor's Play(1) clears
 * SpearScript's statics, reseeds Random and reloads level 0 before every test. Time.time is never
 * reset, so the tests compare positions, counts and deltas, not clock values. Parallel runs are
 * off because the scene, Time, Input and SpearScript's fields are static and shared by all tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts the hunt with the start's own loader and plays typed lines through it. With seed 1
// the spawners place a deer at 15, a deer at 30 and a boar at 45.
public class HuntTests {

	public HuntTests () {
		Play (1);
	}

	/// <summary>
	/// Resets the statics that Scene.Load leaves alone, and seeds Random before Begin and the
	/// frames that follow.
	/// </summary>
	static void Play (int seed) {
		SpearScript.kills = 0;
		SpearScript.marked = false;
		SpearScript.target = null;
		SpearScript.targetSprite = null;
		Random.InitState (seed);
		Host.Begin ();
	}

	static T Get<T> (string name) {
		return GameObject.Find (name).GetComponent<T> ();
	}

	static string Frame (GameObject obj) {
		return obj.GetComponent<SpriteRenderer> ().sprite.name;
	}

	static float X (string name) {
		return GameObject.Find (name).transform.position.x;
	}

	static float Water {
		get { return Get<ControlScript> ("Canvas/WaterBar").water; }
	}

	static int Lit {
		get { return Enumerable.Range (1, 5).Count (i => Get<Image> ("Canvas/Spears/" + i).enabled); }
	}

	static List<GameObject> Tagged (string tag) {
		return Scene.All ().Where (g => g.tag == tag).ToList ();
	}

	static List<GameObject> Spears {
		get { return Scene.All ().Where (g => g.GetComponent<SpearScript> () != null).ToList (); }
	}

	/// <summary>
	/// Each round presses the left button on one frame, then on the next frame makes the newest
	/// flying spear touch the nearest animal that still has its collider.
	/// </summary>
	static void Kill (int times) {
		for (int i = 0; i < times; i++) {
			Host.Run ("left");
			Host.Run ("hit");
		}
	}

	[Fact]
	public void RunPushesThePlayerUpToMaxSpeedAndCyclesTheRunFrames () {
		Host.Run ("1");
		Assert.Equal ("death0", Frame (GameObject.Find ("Player")));
		Host.Run ("d 30");
		// AddForce adds force times 0.02, so the range allows one push of 20 × 0.02 = 0.4 past
		// maxSpeed 6.
		Assert.InRange (Get<Rigidbody2D> ("Player").velocity.x, 6, 6.4f);
		string frame = Frame (GameObject.Find ("Player"));
		Host.Run ("d 7");
		Assert.StartsWith ("run", frame);
		Assert.NotEqual (frame, Frame (GameObject.Find ("Player")));
	}

	[Fact]
	public void CameraEasesTowardThePlayerPlusDistance () {
		Host.Run ("d 60");
		float camera = X ("Camera");
		Host.Run ("1");
		// 0.05 is followSpeed 3 times one 1/60 s frame, and 4 is the camera distance. For example,
		// camera 10 and player 12 give 10 + 6 × 0.05 = 10.3.
		Assert.Equal (camera + (X ("Player") + 4 - camera) * 0.05f, X ("Camera"), 3);
	}

	[Fact]
	public void MouseButtonsThrowSpearsWithThePlayersMotionTheRightOneHarder () {
		Host.Run ("d 30");
		float speed = Get<Rigidbody2D> ("Player").velocity.x;
		Host.Run ("left");
		Host.Run ("right");
		Assert.Equal (1, Lit);
		Assert.Equal (X ("Player"), Spears [1].transform.position.x, 3);
		Vector2 left = Spears [0].GetComponent<Rigidbody2D> ().velocity, right = Spears [1].GetComponent<Rigidbody2D> ().velocity;
		// The right button's throw is 1.5 times the left one on both axes (3.2 to 4.8, 6.4 to
		// 9.6), with the player's speed added to x only.
		Assert.Equal (new[] { speed + 3.2f, 6.4f, speed + 4.8f, 9.6f }, new[] { left.x, left.y, right.x, right.y }, new Near ());
	}

	[Fact]
	public void ReloadHoldsThePlayerForReloadTimeThenLightsASlot () {
		Host.Run ("left");
		Host.Run ("s");
		Host.Run ("d 30");
		Assert.Equal (0, Get<Rigidbody2D> ("Player").velocity.x);
		// reloadTime 1 s is 60 frames: 31 frames after s no slot has been added yet, and after 71
		// frames one has.
		Assert.Equal (2, Lit);
		Host.Run ("40");
		Assert.Equal (3, Lit);
		Host.Run ("d");
		Assert.True (Get<Rigidbody2D> ("Player").velocity.x > 0);
	}

	[Fact]
	public void NoThrowWhileReloadingOrWithoutSpearsAndNoReloadPastFive () {
		Host.Run ("s");
		Host.Run ("left");
		// The reload started by s blocks this press, so no spear exists yet.
		Assert.Empty (Spears);
		Host.Run ("70");
		Host.Run ("s 70");
		// Each s followed by 70 frames completes one reload; the s given at five slots starts
		// none, so d moves the player.
		Assert.Equal (5, Lit);
		Host.Run ("s");
		Host.Run ("d 10");
		Assert.True (Get<Rigidbody2D> ("Player").velocity.x > 0);
		for (int i = 0; i < 6; i++)
			Host.Run ("left");
		// Six presses against five lit slots: five spears, and the sixth press throws nothing.
		Assert.Equal (5, Spears.Count);
		Assert.Equal (0, Lit);
	}

	[Fact]
	public void TheFirstHitMarksTheQuarryAndLaterHitsOfItsKindCountKills () {
		Host.Run ("10");
		Kill (1);
		GameObject deer = SpearScript.target;
		GameObject spear = Spears [0];
		Assert.Equal ("Deer(Clone)", deer.name);
		Assert.Same (deer.GetComponent<SpriteRenderer> ().sprite, Get<SpriteRenderer> ("Canvas/SpriteTarget").sprite);
		Assert.True (Get<SpriteRenderer> ("Canvas/SpriteTarget").enabled && Get<Image> ("Canvas/Crosshair").enabled);
		Assert.Equal (1, SpearScript.kills);
		Assert.Null (deer.GetComponent<BoxCollider2D> ());
		float gap = spear.transform.position.x - deer.transform.position.x;
		Host.Run ("630");
		Assert.Contains (spear, Spears);
		// The gap must survive 630 frames, so the stuck spear travels with the deer.
		Assert.Equal (gap, spear.transform.position.x - deer.transform.position.x, 3);
		Kill (1);
		Assert.Equal (2, SpearScript.kills);
		Kill (1);
		// With seed 1 the third round hits the boar at 45, which counts nothing but still loses
		// its collider.
		Assert.Equal (2, SpearScript.kills);
		Assert.All (Tagged ("Animal"), a => Assert.Null (a.GetComponent<BoxCollider2D> ()));
	}

	[Fact]
	public void RainFillsTheWaterAndTurnsSkySunAndSoundsUntilTheDroughtReturns () {
		Kill (1);
		Assert.True (Get<Image> ("Canvas/Flash").color.a > 0.9f);
		Host.Run ("120");
		Assert.Equal (100, Water);
		// -1 is the bar's starting y of -3 plus slideDistance 2.
		Assert.Equal (-1, Get<Transform> ("Canvas/WaterBar").position.y, 2);
		// The thresholds sit just above the storm targets: 0.3 for camera and mask, 0.5 for the
		// sun.
		Assert.True (Get<Camera> ("Camera").backgroundColor.r < 0.32f && Get<Image> ("Canvas/Mask").color.r < 0.32f && Get<Image> ("Canvas/Sun").color.r < 0.52f);
		Assert.Equal (new[] { 1f, 0f }, new[] { Get<AudioSource> ("SoundControl/Rain").volume, Get<AudioSource> ("SoundControl/Drought").volume });
		Host.Run ("1140");
		float water = Water;
		Host.Run ("1");
		// One frame of drought takes depletionRate 0.5 off the water.
		Assert.Equal (water - 0.5f, Water, 3);
		// The thresholds sit just under the drought targets: 0.9 for the camera, 1 for the sun.
		Assert.True (Get<Camera> ("Camera").backgroundColor.r > 0.85f && Get<Image> ("Canvas/Sun").color.r > 0.95f);
		Assert.Equal (new[] { 0f, 1f }, new[] { Get<AudioSource> ("SoundControl/Rain").volume, Get<AudioSource> ("SoundControl/Drought").volume });
		Assert.False (Get<AudioSource> ("SoundControl/Rain").isPlaying);
	}

	[Fact]
	public void OnlyAKillOfTheQuarrysKindAddsTenSecondsOfRain () {
		// With seed 1 the kills are deer, deer, boar, so two count; the water is still full at
		// 1670 frames and below full 120 frames later.
		Kill (3);
		Host.Run ("1670");
		Assert.Equal (100, Water);
		Host.Run ("120");
		Assert.True (Water < 100);
	}

	[Fact]
	public void WithoutWaterInTheDroughtThePlayerDiesOnceAndTheCreditsFollow () {
		Host.Run ("d 30");
		Kill (1);
		Host.Run ("1320");
		Host.Run ("s");
		Host.Run ("100");
		Host.Run ("d left");
		// After the water runs out, holding d and pressing the button neither moves the player nor
		// throws, which leaves only the earlier spear.
		Assert.Equal (0, Water);
		Assert.Equal (0, Get<Rigidbody2D> ("Player").velocity.x);
		Assert.Single (Spears);
		Assert.Equal ("death3", Frame (GameObject.Find ("Player")));
		// 300 frames (5 s) later the credits level has replaced the hunt.
		Host.Run ("300");
		Assert.Null (GameObject.Find ("Player"));
		Assert.NotNull (GameObject.Find ("Canvas/Count"));
	}

	[Fact]
	public void CreditsShowKillsAndQuarryThenStartAFreshHunt () {
		Kill (1);
		Sprite quarry = SpearScript.targetSprite;
		Host.Run ("1700");
		Assert.Equal ("1", Get<Text> ("Canvas/Count").text);
		Assert.Same (quarry, Get<Image> ("Canvas/Image").sprite);
		// 180 frames are 3 s, matching the time 3 given to the credits script.
		Host.Run ("180");
		Assert.NotNull (GameObject.Find ("Player"));
		Assert.Equal (0, SpearScript.kills);
		Assert.False (SpearScript.marked);
		Assert.False (Get<SpriteRenderer> ("Canvas/SpriteTarget").enabled);
	}

	[Fact]
	public void EachSpawnerPlacesTheAnimalItsDrawPicksOrNone () {
		string[] names = { "Deer(Clone)", "Boar(Clone)", "Hare(Clone)" };
		float[] heights = { 0, -0.5f, -1 };
		for (int seed = 0; seed < 5; seed++) {
			Random.InitState (seed);
			// Replays the spawners' draws: the same seed gives the same three Range(0, 100)
			// values, one per spawner in order.
			int[] draws = { Random.Range (0, 100), Random.Range (0, 100), Random.Range (0, 100) };
			Play (seed);
			Host.Run ("1");
			List<GameObject> animals = Tagged ("Animal");
			int found = 0;
			for (int i = 0; i < 3; i++) {
				// Under 40 gives a deer, 40 to 69 a boar, 80 to 89 a hare, anything else none. For
				// example, draws 12, 75, 85 give a deer at x 15 and a hare at x 45, y -1.
				int kind = draws [i] < 40 ? 0 : draws [i] < 70 ? 1 : draws [i] >= 80 && draws [i] < 90 ? 2 : -1;
				if (kind >= 0) {
					Transform animal = animals [found++].transform;
					Assert.Equal (names [kind], animal.gameObject.name);
					Assert.Equal (new[] { 15f * (i + 1), heights [kind] }, new[] { animal.position.x, animal.position.y }, new Near ());
				}
			}
			Assert.Equal (found, animals.Count);
		}
	}

	[Fact]
	public void AnimalsRunAtTheirSpeedWithTheirRunFramesUntilKilled () {
		Host.Run ("2");
		GameObject deer = Tagged ("Animal") [0];
		float x = deer.transform.position.x;
		string frame = Frame (deer);
		Host.Run ("7");
		// Deer speed 2 over seven 1/60 s frames: 2 × 7 / 60 ≈ 0.233.
		Assert.Equal (x + 2 * 7 / 60f, deer.transform.position.x, 3);
		Assert.NotEqual (frame, Frame (deer));
		Kill (1);
		frame = Frame (deer);
		Host.Run ("14");
		Assert.Equal (frame, Frame (deer));
	}

	[Fact]
	public void EnteringAFloorPieceAddsTheNextAndRemovesTheOneBeforeTheCurrent () {
		Host.Run ("floor");
		// Each new piece is placed 50.2 ahead. The second entry, from the piece at 50.2, adds one
		// at 100.4 and drops the one at 0.
		Assert.Equal (new[] { 0f, 50.2f }, Tagged ("Floor").Select (f => f.transform.position.x), new Near ());
		Host.Run ("floor");
		Assert.Equal (new[] { 50.2f, 100.4f }, Tagged ("Floor").Select (f => f.transform.position.x), new Near ());
	}

	[Fact]
	public void TestAnimalMovesAFixedStepEachFrame () {
		Host.Run ("10");
		// Ten frames reaching 0.5 means 0.05 per frame.
		Assert.Equal (0.5f, X ("TestAnimal"), 3);
	}

	/// <summary>
	/// Values count as equal within 0.001. GetHashCode is constant, so hashing never separates
	/// values that Equals would call near.
	/// </summary>
	class Near : IEqualityComparer<float> {
		public bool Equals (float a, float b) {
			return System.Math.Abs (a - b) < 0.001f;
		}

		public int GetHashCode (float value) {
			return 0;
		}
	}
}
