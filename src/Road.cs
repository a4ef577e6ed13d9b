/*
 * Represents one road segment. It holds a pattern prefab instance, which it creates, parents at
 * its own origin and fills with road objects. To deactivate it, the road clears that pattern's
 * objects and destroys the pattern.
 */
using UnityEngine;

public class Road : MonoBehaviour {

	private Transform roadTrans;
	private RoadPattern  rPattern;

	/// <summary>
	/// Theme index, which is also the road pool key used when this road is returned to the pool.
	/// </summary>
	[HideInInspector]
	public int rTheme;
	public eRoadType roadType = eRoadType.Forest_1;

	public Transform RoadTrans
	{
		set{
			this.roadTrans = value;
		}
		get{
			return this.roadTrans;
		}
	}

	public RoadPattern RoadPattern
	{
		get
		{
			return this.rPattern;
		}
	}

	// Use this for initialization
	void Awake () {
		this.roadTrans = this.transform;
	}
	
	void Start () {
	
	}

	/// <summary>
	/// The pattern prefab is chosen only by rp; lTheme is not used. createRoadObjects runs after
	/// the pattern is parented and placed at local origin, so the objects spawn relative to this
	/// road.
	/// </summary>
	public void createGroundRoadPattern(eRoadPatternType rp, int lTheme)
	{
		Object prefab = Resources.Load(Util.getRoadPatternResourceName(rp));
		GameObject go =  (GameObject)Instantiate(prefab);
		this.rPattern = go.GetComponent<RoadPattern>();
		this.rPattern.transform.parent = this.transform;
		this.rPattern.transform.localPosition = new Vector3(0,0,0);
		this.rPattern.createRoadObjects();
	}



	public void destroyPattern()
	{
		if (this.rPattern != null)
		{
			this.rPattern.clearRoadObjects();
		}
		Destroy(this.rPattern.gameObject);
	}

	public void deactivate()
	{
		this.destroyPattern();
	}

	/// <summary>
	/// Returns null while no pattern has been created.
	/// </summary>
	public RoadObject[] getRoadObjects()
	{
		return this.rPattern != null ? this.rPattern.getRoadObjects() : null;
	}
}
