using UnityEngine;

/// <summary>
/// A particle effect prefab: its systems and the materials GameMode picks from per object type.
/// A positive lifeTime removes the effect that many seconds after it starts (one-shot effects);
/// the default keeps it, as for effects that belong to an obstacle.
/// </summary>
public class Particle : MonoBehaviour
{
	public ParticleSystem[] particles;
	public Material[] materials;
	public float lifeTime = -1;

	void Start()
	{
		if (lifeTime > 0) {
			Destroy(gameObject, lifeTime);
		}
	}
}
