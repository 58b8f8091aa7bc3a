/*
 * Casts a ray up to 20 units along the object's local down axis each frame. The first hit on a
 * collider named "Parking" freezes the rigidbody, snaps it to parkingRef's pose and plays "Take
 * 001" on myman. It also swaps the arrow and joystick for the parking object.
 */
using UnityEngine;

public class Detection : MonoBehaviour {
	

	public GameObject parking,joystick,myman,parkingRef;
	public GameObject excavatorinsand,Arrow;
	
	RaycastHit hit ;
	void Start () {
	
	}
	private bool status;
	void Update () {
		Vector3 up=transform.TransformDirection(Vector3.up) ;
		
		if(Physics.Raycast(transform.position, -up, out hit, 20) )
		{
			if(hit.collider.name=="Parking" && !status)
			{
				rigidbody.isKinematic=true;
				myman.animation.Play("Take 001");
				
                transform.position = parkingRef.transform.position;
                transform.rotation = parkingRef.transform.rotation;
				Arrow.SetActive(false);
				// Once set, later hits on Parking are ignored.
				status=true;
				
				parking.SetActive(true);
				
                joystick.SetActive(false);	
			}
			
		}


	}
}
