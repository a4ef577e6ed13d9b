using UnityEngine;

/// <summary>
/// A simple idle animation: the object turns around its up axis and bobs up and down.
/// </summary>
public class BasicAnimator : MonoBehaviour
{
	public float rotSpeed = 90f;		// degrees per second
	public float bobHeight = 0.1f;
	public float bobSpeed = 2f;			// cycles per second

	private float bobTime = 0;
	private float lastBob = 0;

	void Update()
	{
		Vector3 rot = transform.localEulerAngles;
		transform.localEulerAngles = new Vector3(rot.x, rot.y + rotSpeed * Time.deltaTime, rot.z);

		// moved by the change of the offset only, so the object can still be placed elsewhere
		bobTime += Time.deltaTime;
		float bob = Mathf.Sin(bobTime * bobSpeed * 2f * Mathf.PI) * bobHeight;
		transform.localPosition += new Vector3(0, bob - lastBob, 0);
		lastBob = bob;
	}

	/// <summary>
	/// Puts the object back at its resting height when the animation stops.
	/// </summary>
	void OnDisable()
	{
		transform.localPosition -= new Vector3(0, lastBob, 0);
		lastBob = 0;
		bobTime = 0;
	}
}
