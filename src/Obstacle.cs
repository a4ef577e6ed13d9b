/*
 * Defines obstacles placed on the road. Obstacle builds its resource name from its type and theme
 * and, when a switch activates it, simply hides itself. Gate overrides that reaction: it disables
 * its collider and slides a part downward with a coroutine. ObjectConnector only holds a renderer
 * and a list of material variations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Gate : Obstacle
{
	const float eDuration = 1f;
	public GameObject[] state;
	const float animSpeed = 0.3f;
	float startY;

	/// <summary>
	/// The start height is read from state[1], but the animation moves state[0].
	/// </summary>
	public void open()
	{
		startY = state[1].transform.localPosition.y;
		// The collider is disabled at once, so the gate stops blocking before the slide animation
		// finishes.
		BoxCollider box = GetComponent<BoxCollider>();
		if (box)
		{
			box.enabled = false;
		}
		StartCoroutine(_openGate());
	}

	IEnumerator _openGate()
	{	
		float t = 0;

		// t grows by 0.3 per second, so the slide from startY to a local y of -2 takes about 1 /
		// 0.3 ≈ 3.3 seconds. SmoothStep eases the motion at both ends.
		while (t < eDuration)
		{
			t += Time.deltaTime * animSpeed;

			if (t < eDuration)
			{
					float translateY = Mathf.SmoothStep(startY, -2f,  t);
					state[0].transform.localPosition = new Vector3(state[0].transform.localPosition.x, translateY, state[0].transform.localPosition.z);

			}

			yield return null;
		}
	}

	public override void activatedBySwitcher()
	{
		open();
	}

	void OnDestroy()
	{
		base.StopAllCoroutines();
	}
}
public class ObjectConnector : MonoBehaviour
{
	public MeshRenderer baseRenderer;
	public List<Material> materialVariations = new List<Material>();
}
public class Obstacle : RoadObject
{
	public eRoadTheme theme;
	public eObstacleType type = eObstacleType.Unknown;
	public Particle obsParticle;

	public override string getObjectTypeString()
	{
		return Util.getObstacleResourceName(type,theme);
	}

	public override void activatedBySwitcher()
	{
		this.gameObject.SetActive(false);
	}

	public override void activate()
	{
		base.activate();
	}

	public override void deactivate()
	{
		base.deactivate();
	}


}
