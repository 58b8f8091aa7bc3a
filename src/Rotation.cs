using UnityEngine;

public class Rotation : MonoBehaviour {
	// Set while the car steers, so GameDialogs brings the pads back on resume.
	public static bool stopsteer;
	public GameObject steeringWheel;
	CarController car;
	bool dragging;
	float lastX;

	void OnEnable () {
		stopsteer = true;
	}

	void OnDisable () {
		stopsteer = false;
	}

	void Start () {
		car = GetComponent<CarController>();
	}

	void Update () {
		if(PlayerPrefs.GetInt("steering") == 0)
		{
			Vector3 pointer = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
			RaycastHit hit;
			bool pressed = Input.touchCount > 0 ? Input.GetTouch(0).phase == TouchPhase.Began : Input.GetMouseButtonDown(0);
			if(pressed && Physics.Raycast(car.hcamera.ScreenPointToRay(pointer), out hit) && hit.collider.gameObject == steeringWheel)
			{
				dragging = true;
				lastX = pointer.x;
			}
			else if(Input.touchCount == 0 && !Input.GetMouseButton(0))
				dragging = false;
			// Each pixel of horizontal movement turns the wheel one degree, up to 270 either way.
			if(dragging)
			{
				car.totalRotation = Mathf.Clamp(car.totalRotation + pointer.x - lastX, -270, 270);
				steeringWheel.transform.localRotation = Quaternion.Euler(0, 0, -car.totalRotation);
				car.steer = Mathf.Clamp(car.totalRotation / car.divider, -car.maxSteer, car.maxSteer);
			}
			lastX = pointer.x;
		}
		else
			car.steer = Input.acceleration.x * car.maxSteer;
	}
}
