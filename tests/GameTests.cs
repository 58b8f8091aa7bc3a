/*
 * Each test starts from an emptied scene and PlayerPrefs, loads a level through Level.Build and
 * drives it with Level's input helpers, then checks wheel colliders, dialogs, saved values and
 * static flags. Time, Input, Screen, Application.platform and PlayerPrefs are statics shared by
 * every test, so the constructor resets the ones the tests change. Frames are 0.1 s each, so waits
 * are counted in frames: about 30 for 3 s. A test that presses Btn_Next or Btn_Restart must read
 * Level.current again afterwards.
 */
using UnityEngine;
using Xunit;

// Each test loads a level through the example's scene building and plays it frame by frame.
public class GameTests {
	/// <summary>
	/// xUnit builds a new instance per test, so this runs before each one; Engine.Reset also kills
	/// objects kept by DontDestroyOnLoad, since it kills the whole scene.
	/// </summary>
	public GameTests() {
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		Application.platform = RuntimePlatform.WindowsEditor;
		Screen.width = 800;
		Input.acceleration = Vector3.zero;
		Engine.levelLoader = Level.Build;
	}

	/// <summary>
	/// The extra frame runs Awake, OnEnable and Start, so fields the scripts set there are ready
	/// for the asserts.
	/// </summary>
	static Level Load(int n) {
		Application.LoadLevel(n);
		Level.Frames(1);
		return Level.current;
	}

	static void Park(Level l, float height = 5) {
		l.car.transform.position = l.parking.transform.position + new Vector3(0, height, 0);
		Level.Frames(1);
	}

	static void Press(Level l, string button) {
		l.cam.SendMessage(button);
		Level.Frames(1);
	}

	/// <summary>
	/// A second vehicle carrying Detection, with its own inactive sign and a driver with an
	/// Animation, so the test can see Detection change them.
	/// </summary>
	static Detection Truck(Level l, float height) {
		var truck = new GameObject("Truck");
		truck.AddComponent<Rigidbody>();
		truck.transform.position = l.parking.transform.position + new Vector3(0, height, 0);
		var d = truck.AddComponent<Detection>();
		d.parkingRef = l.parkingRef;
		d.Arrow = l.arrow;
		d.joystick = l.joystick;
		d.parking = new GameObject("ParkedSign");
		d.parking.SetActive(false);
		d.myman = new GameObject("Driver");
		d.myman.AddComponent<Animation>();
		return d;
	}

	[Fact]
	public void GasDrivesForwardAndReverseOnFourWheelsAndRevsTheEngine() {
		PlayerPrefs.SetInt("fourwheeldrive", 1);
		var l = Load(2);
		l.Mouse(l.gas, true, 5);
		Assert.Equal(300, l.colliders[2].motorTorque);
		Assert.Equal(300, l.colliders[0].motorTorque);
		Assert.Equal(1.05f, l.controller.carIdle_audio.pitch, 3);
		l.Mouse(l.gas, false);
		Assert.Equal(0, l.colliders[2].motorTorque);
		Assert.Equal(0, l.colliders[0].motorTorque);
		Assert.Equal(1.03f, l.controller.carIdle_audio.pitch, 3);
		l.Tap(l.gear);
		l.Mouse(l.gas, true);
		// After the gear tap the gas drives backwards, read here on rear wheel 3.
		Assert.Equal(-300, l.colliders[3].motorTorque);
	}

	[Fact]
	public void TouchPadsKeepGasOverBrakeAndDropBothWhenLifted() {
		Application.platform = RuntimePlatform.Android;
		var l = Load(2);
		Level.Frames(20);
		l.Touch(l.gas, TouchPhase.Began);
		Assert.Equal(300, l.colliders[2].motorTorque);
		var p = l.hud.camera.WorldToScreenPoint(l.brake.transform.position);
		// Writing Input.touches[0].phase changes the array slot itself, which works because array
		// elements of a struct type are variables; the brake touch arrives as Began while the gas
		// finger turns Stationary.
		Input.touches = new[] { Input.touches[0], new Touch { position = new Vector2(p.x, p.y), phase = TouchPhase.Began } };
		Input.touches[0].phase = TouchPhase.Stationary;
		Level.Frames(1);
		Assert.Equal(300, l.colliders[2].motorTorque);
		Assert.Equal(0, l.colliders[2].brakeTorque);
		// A null target empties touches, lifting both fingers at once.
		l.Touch(null, TouchPhase.Ended);
		Assert.Equal(0, l.colliders[2].motorTorque);
		l.Touch(l.brake, TouchPhase.Began);
		Assert.Equal(75, l.colliders[1].brakeTorque);
		l.Touch(l.horn, TouchPhase.Began);
		Assert.Contains(l.controller.hornSound, l.car.audio.played);
	}

	[Fact]
	public void BrakeHoldsAllWheelsByMassAndMovesTheCentreOfMass() {
		var l = Load(2);
		l.controller.Center_of_Mass_Break = new Vector3(0, -1, 0);
		l.Mouse(l.gas, true, 2);
		l.Mouse(l.gas, false);
		l.Mouse(l.brake, true);
		foreach (var c in l.colliders) Assert.Equal(75, c.brakeTorque);
		Assert.Equal(0, l.colliders[2].motorTorque);
		Assert.Equal(-1, l.car.rigidbody.centerOfMass.y);
		l.Mouse(l.brake, false);
		Assert.Equal(0, l.colliders[0].brakeTorque);
		Assert.Equal(0, l.car.rigidbody.centerOfMass.y);
	}

	[Fact]
	public void GearPadTogglesFromTheStoredChoice() {
		PlayerPrefs.SetInt("choice", 1);
		var l = Load(2);
		Assert.False(l.controller.isForwardGear);
		l.Tap(l.gear);
		Assert.True(l.controller.isForwardGear);
		Assert.Equal("gearForward", l.gear.GetComponent<SpriteRenderer>().sprite.name);
		l.Tap(l.gear);
		Assert.False(l.controller.isForwardGear);
		Assert.Equal("gearReverse", l.gear.GetComponent<SpriteRenderer>().sprite.name);
	}

	[Fact]
	public void DraggingTheWheelSteersTheFrontWheels() {
		var l = Load(2);
		// -90 px runs 9 frames of -10, so totalRotation is -90 and Rotation's Euler(0, 0, 90)
		// reads back as a z angle of 90.
		l.DragWheel(-90);
		Assert.Equal(-5, l.colliders[0].steerAngle, 3);
		Assert.Equal(-5, l.colliders[1].steerAngle, 3);
		Assert.Equal(0, l.colliders[2].steerAngle);
		Assert.Equal(90, l.wheel.transform.localRotation.eulerAngles.z, 2);
	}

	[Fact]
	public void StoredSteerSetsTheRatioTheWheelStopsAt270AndTiltSteers() {
		PlayerPrefs.SetInt("steer", 30);
		var l = Load(2);
		l.DragWheel(50);
		Assert.Equal(50 / 9f, l.colliders[0].steerAngle, 3);
		// The press frame re-centres the pointer and resets lastX, so nothing jumps; 40 frames
		// take totalRotation from 50 to 450, which Rotation clamps to 270, and the steer angle
		// tops out at the stored 30.
		l.DragWheel(400);
		Assert.Equal(270, l.controller.totalRotation);
		Assert.Equal(30, l.colliders[0].steerAngle, 3);
		PlayerPrefs.SetInt("steering", 1);
		Input.acceleration = new Vector3(-0.5f, 0, 0);
		Level.Frames(2);
		// With steering set to 1, Rotation uses tilt: -0.5 × the maximum of 30 gives -15.
		Assert.Equal(-15, l.colliders[0].steerAngle, 3);
	}

	[Fact]
	public void PadsAnchorFromTheRightEdgeOnAnyWidth() {
		Screen.width = 1600;
		var l = Load(2);
		Assert.Equal(1460, l.gas.transform.position.x);
		Assert.Equal(1240, l.brake.transform.position.x);
		Assert.Equal(1460, l.gear.transform.position.x);
		Assert.Equal(200, l.gear.transform.position.y);
	}

	[Fact]
	public void DetectionSnapsOntoTheReferenceOnce() {
		var l = Load(2);
		l.joystick.SetActive(true);
		var d = Truck(l, 5);
		Level.Frames(1);
		Assert.True(d.rigidbody.isKinematic);
		Assert.True(d.myman.animation.IsPlaying("Take 001"));
		// Positions are compared as one-decimal strings, which hides float error from the
		// quaternion maths.
		Assert.Equal(l.parkingRef.transform.position.ToString(), d.transform.position.ToString());
		Assert.Equal(l.parkingRef.transform.rotation, d.transform.rotation);
		Assert.False(l.arrow.activeSelf);
		Assert.True(d.parking.activeSelf);
		Assert.False(l.joystick.activeSelf);
		// The sign is hidden and the truck put back, and the sign stays hidden: Detection acts
		// only the first time.
		d.parking.SetActive(false);
		d.transform.position = l.parking.transform.position + new Vector3(0, 5, 0);
		Level.Frames(1);
		Assert.False(d.parking.activeSelf);
	}

	[Fact]
	public void ParkingProbesReach40AndDetectionReaches20() {
		var l = Load(2);
		Park(l, 45);
		Assert.False(l.car.rigidbody.isKinematic);
		var d = Truck(l, 30);
		Level.Frames(1);
		Assert.False(d.rigidbody.isKinematic);
		Park(l, 30);
		Assert.True(l.car.rigidbody.isKinematic);
	}

	[Fact]
	public void ParkingUpToLevel5BringsSuccessAfterThreeSeconds() {
		var l = Load(2);
		Park(l);
		Assert.True(l.car.rigidbody.isKinematic);
		Assert.False(Rotation.stopsteer);
		// 29 frames after Park's frame, 2.9 s, the dialog is still hidden; two more frames pass 3
		// s and show it.
		Level.Frames(29);
		Assert.False(l.success.activeSelf);
		Level.Frames(2);
		Assert.True(l.success.activeSelf);
		Assert.False(l.gas.activeSelf);
		Assert.Equal(2, PlayerPrefs.GetInt("LevelOpen"));
		Assert.Equal(0, PlayerPrefs.GetInt("Cash"));
	}

	[Fact]
	public void ReplayingAnEarlierLevelLowersNeitherLevelOpenNorCash() {
		PlayerPrefs.SetInt("LevelOpen", 5);
		PlayerPrefs.SetInt("Cash", 9000);
		var l = Load(4);
		Park(l);
		Level.Frames(31);
		Assert.Equal(5, PlayerPrefs.GetInt("LevelOpen"));
		Assert.Equal(9000, PlayerPrefs.GetInt("Cash"));
	}

	[Fact]
	public void ParkingAboveLevel5OpensTheAnimalStage() {
		var l = Load(6);
		Park(l);
		Level.Frames(31);
		Assert.False(l.success.activeSelf);
		Assert.True(l.gate.animation.IsPlaying("Gate"));
		Assert.Equal(2, l.gate.animation["Gate"].time);
		Assert.True(l.animal.activeSelf);
		Assert.False(l.animal.GetComponent<AnimalCollisionDetection>().enabled);
		Assert.Equal(l.dummy.transform.position.ToString(), l.animal.transform.position.ToString());
		Assert.False(l.dummy.transform.parent.gameObject.activeSelf);
		Assert.True(l.animalParking.activeSelf);
		Assert.True(l.joystick.activeSelf);
		Assert.False(l.gas.activeSelf);
		Assert.Same(l.back.transform, l.cam.GetComponent<SmoothFollow>().target);
	}

	[Fact]
	public void HittingAnAnimalFailsTheLevel() {
		var l = Load(2);
		// Hitting an untagged object leaves the level running; only the tagged animal below fails
		// it.
		l.car.SendMessage("OnCollisionEnter", new Collision(new GameObject("Tree")));
		Assert.False(l.failed.activeSelf);
		var dog = new GameObject("Dog");
		dog.tag = "kutta";
		l.car.SendMessage("OnCollisionEnter", new Collision(dog));
		Assert.True(l.failed.activeSelf);
		Assert.True(l.car.rigidbody.isKinematic);
		Assert.True(TimeController.isGamePaused);
	}

	[Fact]
	public void ADialogFiresOnlyOnceAndBlocksPausing() {
		var l = Load(2);
		Park(l);
		Level.Frames(31);
		var horse = new GameObject("Horse");
		horse.tag = "ghora";
		// Success is already showing, so neither this hit nor the later pause request shows a
		// second dialog.
		l.car.SendMessage("OnCollisionEnter", new Collision(horse));
		Assert.False(l.failed.activeSelf);
		l.cam.SendMessage("Dia_Paused", true);
		Assert.False(l.paused.activeSelf);
	}

	[Fact]
	public void RunningOutOfTimeShowsTimesUpAndStopsTheCar() {
		var l = Load(2);
		l.timer.levelTime = 0.35f;
		// Load's frame already ran the clock, and 0.35 then drops by 0.1 a frame to 0.25, 0.15 and
		// 0.05, still above 0; the fourth frame takes it to or below 0 and fires Dia_TimesUp.
		Level.Frames(3);
		Assert.False(l.timesup.activeSelf);
		Level.Frames(1);
		Assert.True(l.timesup.activeSelf);
		Assert.True(TimeController.isTimeOver);
		Assert.Equal(0, Time.timeScale);
		// The pad is turned back on so the check sees input being ignored, not just a hidden pad.
		l.gas.SetActive(true);
		l.Mouse(l.gas, true, 2);
		Assert.Equal(0, l.colliders[2].motorTorque);
	}

	[Fact]
	public void PauseHidesThePadsOrAShowingJoystickAndResumeBringsThemBack() {
		var l = Load(2);
		l.cam.SendMessage("Dia_Paused", true);
		Assert.True(l.paused.activeSelf);
		Assert.False(l.gas.activeSelf);
		Press(l, "Btn_Resume");
		Assert.False(l.paused.activeSelf);
		Assert.True(l.brake.activeSelf);
		l.joystick.SetActive(true);
		l.cam.SendMessage("Dia_Paused", true);
		Assert.False(l.joystick.activeSelf);
		Assert.True(l.gear.activeSelf);
		Press(l, "Btn_Resume");
		Assert.True(l.joystick.activeSelf);
		// Disabling Rotation runs its OnDisable, clearing stopsteer, so this resume brings no pads
		// back.
		l.car.GetComponent<Rotation>().enabled = false;
		l.joystick.SetActive(false);
		l.cam.SendMessage("Dia_Paused", true);
		Press(l, "Btn_Resume");
		Assert.False(l.gas.activeSelf);
	}

	[Fact]
	public void GameOverShowsItsDialogAndHoldsTheClock() {
		var l = Load(2);
		l.cam.SendMessage("Dia_GameOver");
		float left = l.timer.levelTime;
		Level.Frames(3);
		Assert.True(l.gameover.activeSelf);
		Assert.True(l.allBG.activeSelf);
		Assert.False(l.gas.activeSelf);
		// Find gives null for an inactive or removed pause button, and null converts to false.
		Assert.False(GameObject.Find("UILayer/pause"));
		Assert.Equal(left, l.timer.levelTime);
	}

	[Fact]
	public void NextRestartAndMainLoadTheirLevels() {
		Application.platform = RuntimePlatform.Android;
		var l = Load(3);
		Park(l);
		Level.Frames(31);
		Assert.Equal(1000, PlayerPrefs.GetInt("Cash"));
		Press(Level.current, "Btn_Next");
		Assert.Equal(4, Application.loadedLevel);
		Level.current.Touch(Level.current.gas, TouchPhase.Began);
		Assert.Equal(300, Level.current.colliders[2].motorTorque);
		Press(Level.current, "Btn_Restart");
		// Restarts alternate GamePlayAd: 1 after the first, 0 after the second.
		Assert.Equal(1, PlayerPrefs.GetInt("GamePlayAd"));
		Press(Level.current, "Btn_Restart");
		Assert.Equal(0, PlayerPrefs.GetInt("GamePlayAd"));
		Assert.Equal(4, Application.loadedLevel);
		Press(Level.current, "Btn_Main");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void RestartAfterTimeUpTakesInputAgain() {
		var l = Load(2);
		l.timer.levelTime = 0.1f;
		// 0.1 s left runs out in the first frame, as 0.1 - 0.1 is 0; after the restart the test
		// expects timeScale back at 1 and torque again, while TimeController's Start clears the
		// time-over flag.
		Level.Frames(2);
		Press(l, "Btn_Restart");
		l = Level.current;
		l.Mouse(l.gas, true, 2);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(300, l.colliders[2].motorTorque);
	}

	[Fact]
	public void LevelDisplayShowsTheLevelAndGoesASecondAfterDell() {
		var l = Load(3);
		Assert.Equal("2", l.display.GetComponent<SpriteRenderer>().sprite.name);
		l.display.SendMessage("Dell");
		// After 9 frames, 0.9 s, the display still exists; after 11 it is destroyed and converts
		// to false.
		Level.Frames(9);
		Assert.True(l.display);
		Level.Frames(2);
		Assert.False(l.display);
	}

	[Fact]
	public void ForeverKeepsOneInstanceAcrossLoads() {
		var first = Load(2).forever;
		// Forever's first object survives the load while the new level's copy is gone, leaving one
		// instance.
		Press(Level.current, "Btn_Next");
		Level.Frames(1);
		Assert.True(first);
		Assert.Same(first, Forever.instance.gameObject);
		Assert.False(Level.current.forever);
	}

	[Fact]
	public void DelItSelfRisesATenthAFrame() {
		var g = new GameObject("Bonus");
		g.AddComponent<DelItSelf>();
		// Three frames of 0.1 s move it up by 0.3.
		Level.Frames(3);
		Assert.Equal(0.3f, g.transform.localPosition.y, 4);
	}

	[Fact]
	public void HornSoundsAndCarPauseHoldsTheCar() {
		var l = Load(2);
		l.Mouse(l.horn, true);
		Assert.Contains(l.controller.hornSound, l.car.audio.played);
		l.Mouse(l.horn, false);
		l.controller.Pause(true);
		foreach (var c in l.colliders) Assert.Equal(1350, c.brakeTorque);
		l.Mouse(l.gas, true, 2);
		Assert.Equal(0, l.colliders[2].motorTorque);
	}
}
