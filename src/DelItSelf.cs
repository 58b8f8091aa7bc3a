/*
 * Moves its object 0.1 local units up every frame, so the speed of the rise follows the frame
 * rate.
 */
using UnityEngine;

public class DelItSelf : MonoBehaviour {
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 0.1f, transform.localPosition.z );
	}
}
