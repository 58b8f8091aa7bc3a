/*
 * Casts a ray up to 40 units down each frame to detect parking. It keeps its own height when
 * snapping to parkingRef, then runs Delay once. Delay pauses CarController, disables Rotation and
 * waits. Then it either opens the success dialog, or reverses the gate animation, swaps the dummy
 * animal for originalAnimal and restores the joystick and UI. Hitting a tagged animal fails the
 * level instead.
 */
using UnityEngine;
using System.Collections;

public class Detection2 : MonoBehaviour {
	RaycastHit hit;
	public GameObject parking,parkingRef;
	bool parked;
	
	public GameObject Arrow;
	Camera cam ;
	SmoothFollow smoothFollow;
	
	public GameObject dummyAnimal,originalAnimal,Gate,Joystick,Animalparking,UIlayer;
	void Start () {
		// Both are read from the object tagged MainCamera, so Start throws if none exists.
		cam = GameObject.FindWithTag("MainCamera").camera;
        smoothFollow = GameObject.FindWithTag("MainCamera").GetComponent<SmoothFollow>();
	}
	
	void Update () {
		Vector3 up=transform.TransformDirection(Vector3.up) ;
		Debug.DrawRay(transform.position,-up,Color.red);
		if(Physics.Raycast(transform.position, -up, out hit, 40) )
		{
			Debug.Log(hit.collider.name);
			if(hit.collider.name=="Parking" && !parked)
			{
				
				
				// Kinematic keeps physics from pushing the vehicle off the spot it is snapped to.
				rigidbody.isKinematic=true;
				transform.position = new Vector3(parkingRef.transform.position.x,
					this.transform.position.y,
                    parkingRef.transform.position.z);		
				transform.rotation = parkingRef.transform.rotation;
				Arrow.SetActive(false);
				parked=true;
				
				parking.SetActive(false);
				
				// Started by name with 3, so Delay waits three seconds; parked stops it from
				// starting again.
				StartCoroutine("Delay",3);
			}
		}
	}
	IEnumerator Delay(float t)
	{
		GetComponent<CarController>().Pause(true);
		GetComponent<Rotation>().enabled=false;
		yield return new WaitForSeconds(t);
		// Build indices up to 5 end in the success dialog; higher ones run the gate and animal
		// sequence.
		if(Application.loadedLevel<=5)
		{			
			cam.GetComponent<GameDialogs>().Dia_Success();			
		}
		else
		{
			GameObject.FindGameObjectWithTag("UIlayer").SetActive(false);
			Gate.animation["Gate"].speed = -1;
			// The clip starts at its end and plays backwards.
			Gate.animation["Gate"].time = Gate.animation["Gate"].length;
            Gate.animation.Play();

			originalAnimal.GetComponent<AnimalCollisionDetection>().enabled=false;
			UIlayer.SetActive(true);
			cam.GetComponent<GameDialogs>().DisableVehControls(false);
			// originalAnimal takes the dummy's pose before the dummy's parent is hidden, so it
			// reappears where the dummy stood.
			originalAnimal.transform.position = dummyAnimal.transform.position;
            originalAnimal.transform.rotation = dummyAnimal.transform.rotation;
			dummyAnimal.transform.parent.gameObject.SetActive(false);
			Animalparking.SetActive(true);
			originalAnimal.SetActive(true);
			Joystick.SetActive(true);			
            smoothFollow.ChangeTargetback();
		}
	}
	
	void OnCollisionEnter(Collision collision)
    {
        // Touching any of these four tags freezes the vehicle and calls the failure dialog, which
        // GameDialogs shows at most once per level.
        if (collision.gameObject.tag == "ghora" ||
            collision.gameObject.tag == "bail" ||
            collision.gameObject.tag == "bakri" ||
            collision.gameObject.tag == "kutta")
        {
            gameObject.rigidbody.isKinematic = true;
            cam.GetComponent<GameDialogs>().Dia_Failed();
        }
    }

}
