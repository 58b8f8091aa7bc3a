/*
 * Keeps one instance alive across scene loads: the first Awake claims the static instance and
 * survives loading, and later copies destroy their own object.
 */
using UnityEngine;
		
public class Forever : MonoBehaviour 
{
	public static Forever instance;
	void Awake()
	{
		if (instance) 
		{
		Destroy(gameObject);
		} 
		else
		{
		instance = this;
		DontDestroyOnLoad(transform.gameObject);
		}	
	}

	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}
}
