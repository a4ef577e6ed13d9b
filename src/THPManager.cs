using UnityEngine;

/// <summary>
/// Test and debug switches. DEBUG_PATTERN, when not Invalid, replaces the selected arena in
/// RoadGenerator.
/// </summary>
public class THPManager : MonoBehaviour
{
	public static THPManager Instance;

	public eRoadPatternType DEBUG_PATTERN = eRoadPatternType.Invalid;

	void Awake()
	{
		Instance = this;
	}
}
