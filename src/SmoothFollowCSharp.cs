using UnityEngine;

/// <summary>
/// Outside camera: each frame it moves toward the spot distance behind its target, along the
/// target's facing, and height above it.
/// </summary>
public class SmoothFollowCSharp : MonoBehaviour {

	[HideInInspector]
	public Transform target;
	public float distance, height;

	void LateUpdate () {
		if (target == null) {
			return;
		}
		Vector3 wanted = target.position - target.forward * distance + Vector3.up * height;
		transform.position = Vector3.Lerp (transform.position, wanted, 3.0f * Time.deltaTime);
	}
}
