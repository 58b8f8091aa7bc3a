/*
 * Shows the sprite at Resources path "levels/" plus the build index minus one, so scene 3 shows
 * levels/2; Dell destroys the object one second later.
 */
using UnityEngine;

public class LevelDisplay : MonoBehaviour {
	public Sprite spr;
	void Start () 
	{	spr=Resources.Load<Sprite>("levels/"+(Application.loadedLevel-1));
		GetComponent<SpriteRenderer>().sprite=spr;
	}
	public void Dell()
    {
        Destroy(gameObject,1);
    }
}
