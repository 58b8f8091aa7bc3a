using UnityEngine;

public class Utils {
	// The layout is made for an 800 pixel wide screen; x is scaled to the screen's real width.
	public static float getX(float x) {
		return x * Screen.width / 800f;
	}
}
