using UnityEngine;
		
public class Forever : MonoBehaviour 
{
	public static Forever newf;
	void Awake()
	{
		// The first instance persists across scene loads; any copy made by reloading a scene
		// destroys itself.
		if (newf) 
		{
		Destroy(gameObject);
		} 
		else
		{
		newf = this;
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
