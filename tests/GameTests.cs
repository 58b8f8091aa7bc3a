using UnityEngine;
using Xunit;

// Each test loads a level through the example's scene building and plays it frame by frame.
public class GameTests {
	public GameTests() {
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		Application.platform = RuntimePlatform.WindowsEditor;
		Screen.width = 800;
		Engine.levelLoader = Level.Build;
	}

	static Level Load(int n) {
		Application.LoadLevel(n);
		Level.Frames(1);
		return Level.current;
	}

	static void Park(Level l) {
		l.car.transform.position = l.parking.transform.position + new Vector3(0, 5, 0);
		Level.Frames(1);
	}

	[Fact]
	public void ParkingUpToLevel5BringsSuccessAfterThreeSeconds() {
		var l = Load(2);
		Park(l);
		Assert.True(l.car.rigidbody.isKinematic);
		Assert.False(Rotation.stopsteer);
		Level.Frames(29);
		Assert.False(l.success.activeSelf);
		Level.Frames(2);
		Assert.True(l.success.activeSelf);
		Assert.Equal(2, PlayerPrefs.GetInt("LevelOpen"));
		Assert.Equal(0, PlayerPrefs.GetInt("Cash"));
	}
}
