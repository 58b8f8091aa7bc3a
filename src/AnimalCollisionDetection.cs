using UnityEngine;

// What the animal does while this is on is not in the first commit; Detection2 turns it off.
public class AnimalCollisionDetection : MonoBehaviour {
}
