using UnityEngine;

/// <summary>
/// Stand-in for the ads plugin (banner ads). Shows nothing; it only remembers whether the game
/// asked for the banner to be shown.
/// </summary>
public class AdManager : MonoBehaviour
{
	public static AdManager Instance;

	public bool IsBannerShown { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public void showBanner()
	{
		IsBannerShown = true;
	}

	public void hideBanner()
	{
		IsBannerShown = false;
	}
}
