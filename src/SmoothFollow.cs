/*
 * Eases the camera toward target plus its Start offset by damping × deltaTime each LateUpdate;
 * ChangeTargetback swaps in targetBack, keeping that offset.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour {
	public Transform target, targetBack;
	public float damping = 3;
	Vector3 offset;

	void Start () {
		offset = transform.position - target.position;
	}

	void LateUpdate () {
		transform.position = Vector3.Lerp(transform.position, target.position + offset, damping * Time.deltaTime);
	}

	public void ChangeTargetback () {
		target = targetBack;
	}
}
