using UnityEngine;

/// <summary>
/// Counts the frames shown each second (real time, not slowed by the time scale).
/// </summary>
public class FPSCounter : MonoBehaviour
{
	public const float eUpdateInterval = 0.5f;

	[HideInInspector]
	public float fps = 0;

	private int frames = 0;
	private float timer = 0;

	void Update()
	{
		frames++;
		timer += Time.unscaledDeltaTime;
		if (timer >= eUpdateInterval) {
			fps = frames / timer;
			frames = 0;
			timer = 0;
		}
	}
}
