using UnityEngine;

public class TimeController : MonoBehaviour {
	public static bool isTimeOver, isGamePaused;
	// The level's time in seconds.
	public float levelTime = 120;

	void Start () {
		// The flags are static and outlive a level load, so each level starts with both cleared.
		isTimeOver = false;
		isGamePaused = false;
	}

	void Update () {
		if(!isTimeOver && !isGamePaused)
		{
			levelTime -= Time.deltaTime;
			if(levelTime <= 0)
			{
				isTimeOver = true;
				GameObject.FindWithTag("MainCamera").GetComponent<GameDialogs>().Dia_TimesUp();
			}
		}
	}
}
