using UnityEngine;

/// <summary>
/// Stand-in for the ads plugin (banner ads). Shows nothing.
/// </summary>
public class AdManager : MonoBehaviour
{
	public static AdManager Instance;

	void Awake()
	{
		Instance = this;
	}

	public void showBanner()
	{
	}

	public void hideBanner()
	{
	}
}
