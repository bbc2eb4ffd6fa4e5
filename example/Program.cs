// The start: the host's part that Unity plays. It builds each level in code with just the objects
// the scripts look up, runs the frames at 1/60 s and turns typed lines into input and contacts.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each level in code through Make and Prefab, and drives Scene.Frame from typed lines. Load
/// is the callback that Scene.Load runs, both at the start and when a script asks for a level,
/// which ends in Scene.Load at the end of a frame.
/// </summary>
public static class Host {

	/// <summary>
	/// Index of the level that Load last built; Show uses it to pick the credits readout or the
	/// hunt readout.
	/// </summary>
	static int level;

	/// <summary>
	/// Reads standard input until it ends; each line runs its frames, then one status line is
	/// printed.
	/// </summary>
	static void Main () {
		Begin ();
		string line;
		while ((line = System.Console.ReadLine ()) != null) {
			Run (line);
			System.Console.WriteLine (Show ());
		}
	}

	public static void Begin () {
		// The loader must be set before Scene.Load(0), because Scene.Load calls it to build the
		// level.
		Scene.loader = Load;
		Scene.Load (0);
	}

	// A line is words and an optional number of frames: d is held for all of them; s, left, right,
	// hit and floor happen on the first.
	public static void Run (string line) {
		List<string> words = line.Split (' ', System.StringSplitOptions.RemoveEmptyEntries).ToList ();
		int frames;
		// For example, "d 30" leaves the words ["d"] and 30 frames, "hit" gives one frame, and "1"
		// leaves no words and one idle frame.
		if (words.Count > 0 && int.TryParse (words [words.Count - 1], out frames))
			words.RemoveAt (words.Count - 1);
		else
			frames = 1;
		for (int i = 0; i < frames; i++) {
			// Held keys are the raw words, so "left" itself is held. Pressed keys exist only on
			// frame 0, with left and right mapped to "mouse 0" and "mouse 1", so a button press
			// counts once per line.
			Input.held = new HashSet<string> (words);
			Input.pressed = new HashSet<string> (i > 0 ? new string[0] : words.Select (w => w == "left" ? "mouse 0" : w == "right" ? "mouse 1" : w));
			// The player is looked up on every frame, since it can be missing, for example in the
			// credits level.
			GameObject player = GameObject.Find ("Player");
			if (player != null) {
				List<GameObject> floors = Scene.All ().Where (g => g.tag == "Floor").ToList ();
				// With no collision engine in the stub, the player is told on every frame that it
				// touches the first Floor-tagged object in scene order.
				Contact (player, "OnCollisionStay2D", new Collision2D { gameObject = floors [0] });
				// The Trigger child of the last floor piece gets the player's collider. For
				// example, with pieces at 0 and 50.2, the piece at 50.2 is the one entered.
				if (i == 0 && words.Contains ("floor"))
					Contact (floors.Last ().transform.GetChild (0).gameObject, "OnTriggerEnter2D", player.GetComponent<BoxCollider2D> ());
			}
			if (i == 0 && words.Contains ("hit"))
				Hit ();
			// Contacts queued above are delivered inside this frame, after bodies move and before
			// Update.
			Scene.Frame (1f / 60);
		}
	}

	static void Contact (GameObject obj, string message, object with) {
		// Queued rather than sent at once; Scene.Frame runs the queue once and clears it.
		Scene.contacts.Add (() => obj.SendMessage (message, with));
	}

	// The newest spear still flying touches the nearest animal that still has its collider.
	static void Hit () {
		// Only roots are searched, so a spear parented under another object is skipped;
		// LastOrDefault takes the root added most recently.
		GameObject spear = Scene.roots.LastOrDefault (g => g.GetComponent<SpearScript> () != null && g.GetComponent<Rigidbody2D> () != null);
		// Nearness is measured on x alone. If there is no spear or no animal with a collider,
		// nothing happens.
		GameObject animal = spear == null ? null : Scene.All ().Where (g => g.tag == "Animal" && g.GetComponent<BoxCollider2D> () != null)
			.OrderBy (g => System.Math.Abs (g.transform.position.x - spear.transform.position.x)).FirstOrDefault ();
		if (animal != null) {
			// Nothing else moves the spear onto the animal without a physics engine, so it is
			// placed there before the contact.
			spear.transform.position = animal.transform.position;
			Contact (spear, "OnTriggerEnter2D", animal.GetComponent<BoxCollider2D> ());
		}
	}

	/// <summary>
	/// The new object starts as a root; SetParent with false keeps its local position, which is
	/// then set relative to the parent. For example, Make("Spawner", floor, 15) with the floor at y
	/// -2 gives world (15, -2).
	/// </summary>
	static GameObject Make (string name, GameObject parent = null, float x = 0, float y = 0) {
		GameObject obj = new GameObject (name);
		if (parent != null)
			obj.transform.SetParent (parent.transform, false);
		obj.transform.localPosition = new Vector3 (x, y, 0);
		return obj;
	}

	/// <summary>
	/// Taken out of roots, so neither it nor its children get Start or Update, or turn up in All or
	/// Find; only Instantiate copies take part.
	/// </summary>
	static GameObject Prefab (string name, string tag, float y = 0) {
		GameObject obj = Make (name, null, 0, y);
		obj.tag = tag;
		Scene.Prefab (obj);
		return obj;
	}

	/// <summary>
	/// For example, ("run", 4) gives sprites named run0 to run3; Show and the tests read these
	/// names.
	/// </summary>
	static Sprite[] Sprites (string name, int count) {
		return Enumerable.Range (0, count).Select (i => new Sprite { name = name + i }).ToArray ();
	}

	/// <summary>
	/// Index 1 builds the credits and returns; any other index builds the hunt.
	/// </summary>
	static void Load (int index) {
		level = index;
		if (index == 1) {
			GameObject credits = Make ("Canvas");
			Make ("Count", credits).AddComponent<Text> ();
			Make ("Image", credits).AddComponent<Image> ();
			Make ("Credits").AddComponent<CreditControlScript> ().time = 3;
			return;
		}
		GameObject spear = Prefab ("Spear", "Untagged");
		spear.AddComponent<SpearScript> ();
		spear.AddComponent<Rigidbody2D> ();
		spear.AddComponent<BoxCollider2D> ();

		// Prefab heights and speeds are deer 0 and 2, boar -0.5 and 3, hare -1 and 4.
		GameObject[] animals = { Animal ("Deer", 0, 2), Animal ("Boar", -0.5f, 3), Animal ("Hare", -1, 4) };
		GameObject floor = Prefab ("Floor", "Floor", -2);
		// The Trigger's prefab is the floor prefab itself, spawners included.
		Make ("Trigger", floor).AddComponent<FloorSpawnScript> ().prefab = floor;
		foreach (float x in new float[] { 15, 30, 45 })
			Make ("Spawner", floor, x).AddComponent<AnimalSpawnScript> ().animals = animals;
		// Copying takes the children along, so the one floor piece in the scene, Floor(Clone) at
		// (0, -2), carries its own trigger and three spawners.
		Object.Instantiate (floor, floor.transform.position, Quaternion.identity);

		GameObject player = Make ("Player");
		player.AddComponent<Rigidbody2D> ();
		player.AddComponent<SpriteRenderer> ();
		player.AddComponent<BoxCollider2D> ();
		PlayerScript hunter = player.AddComponent<PlayerScript> ();
		hunter.moveForce = 20;
		hunter.maxSpeed = 6;
		hunter.spear = spear;
		hunter.run = Sprites ("run", 4);
		hunter.death = Sprites ("death", 4);
		hunter.animtime = 0.1f;
		hunter.reloadTime = 1;

		// Clear is white with alpha 0; it is used for both ends of the Flash fade.
		Color drought = new Color (0.9f, 0.7f, 0.4f), storm = new Color (0.3f, 0.3f, 0.4f), clear = new Color (1, 1, 1, 0);
		GameObject camera = Make ("Camera");
		camera.AddComponent<Camera> ().backgroundColor = drought;
		CameraColorScript sky = camera.AddComponent<CameraColorScript> ();
		sky.drought = drought;
		sky.storm = storm;
		sky.rate = 2;
		sky.followSpeed = 3;
		sky.distance = 4;

		GameObject canvas = Make ("Canvas");
		GameObject spears = Make ("Spears", canvas);
		spears.AddComponent<AmmoCountScript> ();
		// The slots are named "1" to "5" so that paths such as "Canvas/Spears/3" reach them.
		for (int i = 1; i <= 5; i++)
			Make (i.ToString (), spears).AddComponent<Image> ();
		Make ("Mask", canvas).AddComponent<Image> ().color = drought;
		Fade (Make ("Sun", canvas), new Color (1, 0.9f, 0.3f), new Color (0.5f, 0.5f, 0.5f));
		Fade (Make ("Flash", canvas), clear, clear);
		GameObject bar = Make ("WaterBar", canvas, 0, -3);
		ControlScript control = bar.AddComponent<ControlScript> ();
		control.capacity = 100;
		control.acquisitionRate = 1;
		control.depletionRate = 0.5f;
		control.slideDistance = 2;
		// The bar's ControlScript gets its own object as its place.
		control.place = bar;
		// Both start hidden; Show adds "quarry" and "crosshair" only while they are enabled.
		Make ("SpriteTarget", canvas).AddComponent<SpriteRenderer> ().enabled = false;
		Make ("Crosshair", canvas).AddComponent<Image> ().enabled = false;

		SoundControlScript sound = Make ("SoundControl").AddComponent<SoundControlScript> ();
		// Rain starts silent and not playing, and Drought starts at full volume and playing.
		sound.rain = Sound ("Rain", sound.gameObject, 0);
		sound.drought = Sound ("Drought", sound.gameObject, 1);

		Make ("TestAnimal", null, 0, 3).AddComponent<TestAnimalScript> ();
	}

	static GameObject Animal (string name, float y, float speed) {
		GameObject animal = Prefab (name, "Animal", y);
		AnimalScript script = animal.AddComponent<AnimalScript> ();
		script.speed = speed;
		script.run = Sprites (name.ToLower (), 3);
		script.animtime = 0.1f;
		animal.AddComponent<Rigidbody2D> ();
		// The renderer starts on the first run frame, for example deer0.
		animal.AddComponent<SpriteRenderer> ().sprite = script.run [0];
		animal.AddComponent<BoxCollider2D> ();
		return animal;
	}

	static void Fade (GameObject obj, Color drought, Color storm) {
		// The image starts at the drought color.
		obj.AddComponent<Image> ().color = drought;
		ColorFadeScript fade = obj.AddComponent<ColorFadeScript> ();
		fade.drought = drought;
		fade.storm = storm;
		fade.rate = 2;
	}

	static SoundModuleScript Sound (string name, GameObject parent, float volume) {
		AudioSource source = Make (name, parent).AddComponent<AudioSource> ();
		source.volume = volume;
		// Only an audible source is started.
		if (volume > 0)
			source.Play ();
		SoundModuleScript module = source.gameObject.AddComponent<SoundModuleScript> ();
		module.rate = 0.02f;
		return module;
	}

	// One line of what the screen shows.
	public static string Show () {
		// The level 1 branch reads only Canvas/Count and Canvas/Image; the hunt branch reads
		// objects by the paths built in Load.
		string show = "level " + level + " t " + F (Time.time);
		if (level == 1)
			return show + " | count " + GameObject.Find ("Canvas/Count").GetComponent<Text> ().text + " image " + Name (GameObject.Find ("Canvas/Image").GetComponent<Image> ().sprite);
		GameObject player = GameObject.Find ("Player"), camera = GameObject.Find ("Camera"), target = GameObject.Find ("Canvas/SpriteTarget");
		ControlScript control = GameObject.Find ("Canvas/WaterBar").GetComponent<ControlScript> ();
		show += " | player x " + F (player.transform.position.x) + " vx " + F (player.GetComponent<Rigidbody2D> ().velocity.x) + " " + Name (player.GetComponent<SpriteRenderer> ().sprite)
			+ " | camera x " + F (camera.transform.position.x) + " " + C (camera.GetComponent<Camera> ().backgroundColor)
			+ " | spears " + Enumerable.Range (1, 5).Count (i => GameObject.Find ("Canvas/Spears/" + i).GetComponent<Image> ().enabled)
			+ " | sun " + C (GameObject.Find ("Canvas/Sun").GetComponent<Image> ().color) + " flash " + C (GameObject.Find ("Canvas/Flash").GetComponent<Image> ().color)
			+ " | water " + F (control.water) + " bar y " + F (control.transform.position.y)
			+ " | rain " + F (GameObject.Find ("SoundControl/Rain").GetComponent<AudioSource> ().volume) + " drought " + F (GameObject.Find ("SoundControl/Drought").GetComponent<AudioSource> ().volume)
			+ " | kills " + SpearScript.kills;
		if (target.GetComponent<SpriteRenderer> ().enabled)
			show += " quarry " + Name (target.GetComponent<SpriteRenderer> ().sprite);
		if (GameObject.Find ("Canvas/Crosshair").GetComponent<Image> ().enabled)
			show += " crosshair";
		// All covers roots and their children, clones included; prefabs are left out because they
		// are not in roots.
		List<GameObject> all = Scene.All ();
		return show + " | animals" + string.Concat (all.Where (g => g.tag == "Animal").Select (g => " " + g.name + " " + F (g.transform.position.x) + " " + Name (g.GetComponent<SpriteRenderer> ().sprite)))
			+ " | spears" + string.Concat (all.Where (g => g.GetComponent<SpearScript> () != null).Select (g => " " + F (g.transform.position.x) + (g.transform.parent == null ? "" : " in " + g.transform.parent.gameObject.name)))
			+ " | floor" + string.Concat (all.Where (g => g.tag == "Floor").Select (g => " " + F (g.transform.position.x)))
			+ " | test animal x " + F (GameObject.Find ("TestAnimal").transform.position.x);
	}

	/// <summary>
	/// Two decimals in the current culture, for example 0.5 gives "0.50".
	/// </summary>
	static string F (float value) {
		return value.ToString ("0.00");
	}

	/// <summary>
	/// Prints red, green, blue and alpha in that order.
	/// </summary>
	static string C (Color c) {
		return "(" + F (c.r) + " " + F (c.g) + " " + F (c.b) + " " + F (c.a) + ")";
	}

	/// <summary>
	/// A dash stands for no sprite.
	/// </summary>
	static string Name (Sprite sprite) {
		return sprite == null ? "-" : sprite.name;
	}
}
