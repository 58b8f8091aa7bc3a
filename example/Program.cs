// The start: this program plays the engine's part for the game's scripts. Level builds a level's
// objects as its scene would hold them (scene files are not written), with the real classes and the
// fields the scene would set; Main loads a level and plays it as a person would, printing a line a step.
using System;
using UnityEngine;

/// <summary>
/// Builds one level's objects in its constructor and keeps each in a public field, so Main and the
/// tests can push input and read back wheel torques, dialogs and saved values. Build is set as
/// Engine.levelLoader, so each Application.LoadLevel call replaces current with a new Level.
/// Engine.Frame gives new components Awake, OnEnable and Start only on the next frame, so the
/// constructor may fill their fields after AddComponent. The input helpers set Input's statics and
/// then step 0.1 s frames, in which the scripts' Update reads them.
/// </summary>
public class Level {
	/// <summary>
	/// Replaced on each load while the old objects are killed, so a Level kept across Btn_Next
	/// points at dead objects; Main rereads it.
	/// </summary>
	public static Level current;
	public GameObject hud, gas, brake, gear, joystick, wheel, horn, uiLayer, car, back, parking, parkingRef, arrow, cam, forever, display;
	public GameObject success, failed, timesup, gameover, paused, allBG, gate, animal, dummy, animalParking;
	public CarController controller;
	public TimeController timer;
	/// <summary>
	/// Indexes 0 and 1 sit at local z = 2 and get discs, 2 and 3 at z = -2; even ones sit at x =
	/// -1, odd ones at x = 1.
	/// </summary>
	public WheelCollider[] colliders = new WheelCollider[4];

	public static void Build(int n) { current = new Level(n); }

	Level(int n) {
		// The HUD camera maps world to screen by subtracting its position: the gas pad at world
		// (700, 80, 0) is screen (700, 80, 10), and a ray from that point runs along +z from z =
		// -10 through the pad.
		hud = Make("HUDCamera", new Vector3(0, 0, -10), null);
		hud.AddComponent<Camera>();
		gas = Pad("GasPad", 700, 80, 80);
		brake = Pad("BreakPad", 600, 80, 80);
		gear = Pad("GearPad", 700, 200, 80);
		joystick = Pad("Joystick", 100, 300, 80);
		joystick.SetActive(false);
		wheel = Pad("SteeringWheel", 120, 110, 160);
		horn = Pad("Horn", 40, 440, 60);
		uiLayer = Make("UILayer", Vector3.zero, null);
		uiLayer.tag = "UIlayer";
		Make("pause", new Vector3(760, 440, 0), uiLayer);

		// A ray cast at a pad keeps its x, so the Parking box near x = 10000 (9990 to 10010)
		// cannot catch it; the car starts 100 units short of Parking along z.
		car = Make("Car", new Vector3(10000, 5, -100), null);
		car.AddComponent<Rigidbody>().mass = 1500;
		car.AddComponent<AudioSource>();
		back = Make("CameraBack", new Vector3(0, 3, -10), car);
		controller = car.AddComponent<CarController>();
		controller.wheels = new Transform[4];
		controller.tyre = new Transform[4];
		controller.frdisks = new Transform[2];
		for (int i = 0; i < 4; i++) {
			var w = Make("Wheel" + i, new Vector3(i % 2 == 0 ? -1 : 1, -1, i < 2 ? 2 : -2), car);
			colliders[i] = w.AddComponent<WheelCollider>();
			controller.wheels[i] = w.transform;
			controller.tyre[i] = Make("Tyre" + i, Vector3.zero, w).transform;
			if (i < 2) controller.frdisks[i] = Make("Disc" + i, Vector3.zero, w).transform;
		}
		controller.enginePower = 500;
		controller.hcamera = hud.camera;
		controller.GasPad = gas;
		controller.BreakPad = brake;
		controller.GearPad = gear;
		controller.joystick = joystick;
		controller.hornButton = horn;
		controller.hornSound = new AudioClip { name = "horn" };
		controller.gearForward = new Sprite { name = "gearForward" };
		controller.gearReverse = new Sprite { name = "gearReverse" };
		controller.joyForward = new Sprite { name = "joyForward" };
		controller.joyReverse = new Sprite { name = "joyReverse" };
		car.AddComponent<Rotation>().steeringWheel = wheel;
		var detection = car.AddComponent<Detection2>();

		parking = Make("Parking", new Vector3(10000, 0, 0), null);
		parking.AddComponent<Collider>().size = new Vector3(20, 1, 20);
		parkingRef = Make("ParkingRef", new Vector3(10001, 0, 2), null);
		parkingRef.transform.rotation = Quaternion.Euler(0, 90, 0);
		arrow = Make("Arrow", new Vector3(10000, 10, 0), null);
		detection.parking = parking;
		detection.parkingRef = parkingRef;
		detection.Arrow = arrow;

		cam = Make("MainCamera", new Vector3(10000, 15, -130), null);
		// TimeController reaches GameDialogs through FindWithTag("MainCamera"), so this tag must
		// stay on the object holding GameDialogs.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>();
		var dialogs = cam.AddComponent<GameDialogs>();
		dialogs.success = success = Hidden("success");
		dialogs.failed = failed = Hidden("failed");
		dialogs.timesup = timesup = Hidden("timesup");
		dialogs.gameover = gameover = Hidden("gameover");
		dialogs.paused = paused = Hidden("paused");
		dialogs.allBG = allBG = Hidden("allBG");
		dialogs.gearpad = gear;
		dialogs.breakpad = brake;
		dialogs.racepad = gas;
		dialogs.joystickpad = dialogs.jstick = joystick;
		var follow = cam.AddComponent<SmoothFollow>();
		// SmoothFollow's Start keeps the starting gap to this target: (10000, 15, -130) minus
		// (10000, 5, -100) gives (0, 10, -30).
		follow.target = car.transform;
		follow.targetBack = back.transform;

		timer = Make("TimeController", Vector3.zero, null).AddComponent<TimeController>();
		display = Make("LevelDisplay", new Vector3(400, 240, 0), null);
		display.AddComponent<SpriteRenderer>();
		display.AddComponent<LevelDisplay>();
		forever = Make("Forever", Vector3.zero, null);
		forever.AddComponent<Forever>();
		// Only levels above 5 get the gate and animal objects; elsewhere these fields stay null,
		// so Main reads them only when loadedLevel is over 5.
		if (n > 5) {
			gate = Make("Gate", new Vector3(10000, 0, 30), null);
			gate.AddComponent<Animation>()["Gate"].length = 2;
			animal = Hidden("Animal");
			animal.tag = "bail";
			animal.AddComponent<AnimalCollisionDetection>();
			dummy = Make("DummyAnimal", Vector3.zero, Make("AnimalCarrier", new Vector3(0, 2, -3), car));
			animalParking = Hidden("Animalparking");
			detection.dummyAnimal = dummy;
			detection.originalAnimal = animal;
			detection.Gate = gate;
			detection.Joystick = joystick;
			detection.Animalparking = animalParking;
			detection.UIlayer = uiLayer;
		}
	}

	static GameObject Make(string name, Vector3 localPosition, GameObject parent) {
		var g = new GameObject(name);
		g.transform.parent = parent == null ? null : parent.transform;
		g.transform.localPosition = localPosition;
		return g;
	}

	/// <summary>
	/// The box is size × size × 1 centred on the pad: the gas pad at (700, 80) with size 80 takes
	/// presses from screen x 660 to 740 and y 40 to 120.
	/// </summary>
	static GameObject Pad(string name, float x, float y, float size) {
		var g = Make(name, new Vector3(x, y, 0), null);
		g.AddComponent<SpriteRenderer>();
		g.AddComponent<Collider>().size = new Vector3(size, size, 1);
		return g;
	}

	static GameObject Hidden(string name) {
		var g = Make(name, Vector3.zero, null);
		g.SetActive(false);
		return g;
	}

	/// <summary>
	/// Each frame is 0.1 s before timeScale, so 10 frames make a second and Frames(31) outlasts a 3
	/// s wait.
	/// </summary>
	public static void Frames(int count) {
		for (int i = 0; i < count; i++) Engine.Frame(0.1f);
	}

	// The mouse over target (or where it is, for null), the button held or not, for some frames.
	public void Mouse(GameObject target, bool held, int frames = 1) {
		if (target != null) Input.mousePosition = hud.camera.WorldToScreenPoint(target.transform.position);
		// Engine.Frame copies mouseHeld into wasHeld at the end of each frame, so a hold of 10
		// frames gives GetMouseButtonDown in the first frame only.
		Input.mouseHeld = held;
		Frames(frames);
	}

	public void Tap(GameObject target) {
		Mouse(target, true);
		Mouse(target, false);
	}

	// Presses on the steering wheel and drags the pointer dx pixels sideways, 10 a frame.
	public void DragWheel(float dx) {
		Mouse(wheel, true);
		// Steps 10 px a frame until |dx| is reached or passed: 90 takes 9 frames, 95 takes 10 and
		// moves 100, 0 takes none; the press frame before lets Rotation start the drag at the
		// wheel's centre.
		for (float moved = 0; Math.Abs(moved) < Math.Abs(dx); moved += Math.Sign(dx) * 10) {
			Input.mousePosition = Input.mousePosition + new Vector3(Math.Sign(dx) * 10, 0, 0);
			Frames(1);
		}
		Mouse(null, false);
	}

	// One finger on target (none for null) in the given phase, for one frame.
	public void Touch(GameObject target, TouchPhase phase) {
		var p = target == null ? Vector3.zero : hud.camera.WorldToScreenPoint(target.transform.position);
		Input.touches = target == null ? new Touch[0] : new[] { new Touch { position = new Vector2(p.x, p.y), phase = phase } };
		Frames(1);
	}

	public static void Main(string[] args) {
		// Must be set before LoadLevel; otherwise LoadLevel only clears the scene and current
		// stays null.
		Engine.levelLoader = Build;
		Application.LoadLevel(args.Length > 0 ? int.Parse(args[0]) : 2);
		var l = current;
		Frames(1);
		l.Mouse(l.gas, true, 10);
		Console.WriteLine("gas held: rear motor torque " + l.colliders[2].motorTorque + ", engine pitch " + l.controller.carIdle_audio.pitch.ToString("0.00"));
		l.Mouse(l.gas, false);
		Console.WriteLine("gas released: rear motor torque " + l.colliders[2].motorTorque);
		l.Tap(l.gear);
		Console.WriteLine("gear tapped: forward gear " + l.controller.isForwardGear + ", pad shows " + l.gear.GetComponent<SpriteRenderer>().sprite.name);
		l.Mouse(l.gas, true, 5);
		Console.WriteLine("gas in reverse: rear motor torque " + l.colliders[2].motorTorque);
		l.Mouse(l.gas, false);
		l.Mouse(l.brake, true, 2);
		Console.WriteLine("brake: brake torque " + l.colliders[0].brakeTorque + " on each wheel, rear motor torque " + l.colliders[2].motorTorque);
		l.Mouse(l.brake, false);
		l.DragWheel(90);
		Console.WriteLine("wheel dragged 90 px right: front steer angle " + l.colliders[0].steerAngle);
		l.cam.SendMessage("Dia_Paused", true);
		Console.WriteLine("paused: pause dialog " + l.paused.activeSelf + ", pads shown " + l.gas.activeSelf);
		l.cam.SendMessage("Btn_Resume");
		Console.WriteLine("resumed: pause dialog " + l.paused.activeSelf + ", pads shown " + l.gas.activeSelf);
		l.car.transform.position = new Vector3(10000, 5, 0);
		Frames(1);
		Console.WriteLine("on Parking: car at " + l.car.transform.position + ", held with brake torque " + l.colliders[0].brakeTorque + ", steering on " + Rotation.stopsteer);
		// 31 frames of 0.1 s run past the 3 s wait after parking that the tests time.
		Frames(31);
		if (Application.loadedLevel <= 5)
			Console.WriteLine("3 s later: success dialog " + l.success.activeSelf + ", LevelOpen " + PlayerPrefs.GetInt("LevelOpen") + ", Cash " + PlayerPrefs.GetInt("Cash"));
		else
			Console.WriteLine("3 s later: gate playing " + l.gate.animation.IsPlaying("Gate") + ", animal at " + l.animal.transform.position + " (dummy at "
				+ l.dummy.transform.position + "), joystick on " + l.joystick.activeSelf + ", camera target " + l.cam.GetComponent<SmoothFollow>().target.name);
		// Btn_Next loads the next level, killing these objects and building new ones through
		// Build, so l is reread.
		l.cam.SendMessage("Btn_Next");
		l = current;
		Frames(1);
		l.Mouse(l.gas, true, 3);
		Console.WriteLine("next level " + Application.loadedLevel + ", gas held: rear motor torque " + l.colliders[2].motorTorque);
	}
}
