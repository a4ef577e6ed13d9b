/*
 * Streams road segments ahead of a moving distance and recycles them. uploadPool fills one pool of
 * roads for each of the themes 0–4, and uploadRoadObjectPool sets up the object pools. Each call
 * raises poolState, and updateRoads does nothing until it reaches 2. updateRoads then returns
 * roads far behind the distance to their theme pool and adds new ones at actZ[0] until one road
 * length lies ahead. reset sends every active road back to its pool and restarts the road object
 * ID counter.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadGenerator : MonoBehaviour {
	
	static RoadGenerator _inst = null;

	[HideInInspector]
	const float eMinRemoveRoadDistance = 40f;
	public Camera mainCamera;
	
	//road pooling
	int poolState = 0;
	const int eStartRoadPoolSize = 5;
	GameObject poolGO;
	Dictionary<int, List<Road>> roadPool = new Dictionary<int, List<Road>>();
	
	//road object pooling
	const int eStartRoadObjectPoolSize = 50;
	GameObject poolROGO;
	/// <summary>
	/// Has a single element, the enum's default value, so only that one type uses the object pool.
	/// </summary>
	static readonly eRoadObjectType[] poolableObjects = new eRoadObjectType[1];
	Dictionary<eRoadObjectType, List<RoadObject>> roadObjectPool = new Dictionary<eRoadObjectType, List<RoadObject>>();
	//INGAME
	List<GameObject> skydomes = new List<GameObject>();
	/// <summary>
	/// Active roads in the order they were placed; index 0 is the oldest one still kept.
	/// </summary>
	List<Road> actualRoads = new List<Road>();
	Road actRoad = null;
	List<eRoadPatternType> nextPatterns = new List<eRoadPatternType>();
	/// <summary>
	/// Only element 0 is used, as the z position where the next road is placed; reset sets all
	/// elements to 0.
	/// </summary>
	float[] actZ = new float[4];
	public int lastArena = -1;
	
	public int levelTheme = 0;
	public float DEBUG_CAMERA_MOVE_SPEED = 5f;
	List<int> roadTypes = new List<int>();

	public static RoadGenerator Instance
	{
		get
		{
			return _inst;
		}
	}

	void Awake()
	{
		// Keeps the newest generator as the singleton and destroys the older component.
		if (Instance != null )
			DestroyImmediate(_inst);
		_inst = this;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	public void uploadPool()
	{
		this.poolGO = new GameObject("ROAD POOL");
		// Pooled roads are parked far away, so they stay out of view while they are inactive.
		this.poolGO.transform.position = new Vector3(10000,10000,10000);
		int f = 0;
		// Themes are looped as ints 0 to 4, and each one gets eStartRoadPoolSize prefab copies.
		for (eRoadTheme lt = eRoadTheme.Forest; (int)lt < 5; lt++)
		{
			f = (int)lt;
			Object obj = Resources.Load(Util.getRoadResourceName(getRoadType(f))) ;
			this.roadPool.Add(f, new List<Road>());
			
			for (int i = 0; i < eStartRoadPoolSize; i++)
			{
				GameObject go = (GameObject)GameObject.Instantiate(obj);
				Road r = go.GetComponent<Road>();
				r.rTheme = f;
				r.transform.parent = this.poolGO.transform;
				r.transform.localPosition = Vector3.zero;
				roadPool[f].Add(r);
			}
		}
		
		
		this.poolState++;
	}

	public static bool isPoolableObject(eRoadObjectType rt)
	{
		for (int i = 0; i < poolableObjects.Length; i++)
		{
			if (poolableObjects[i] == rt)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Destroys every pooled object of the poolable types and leaves an empty list for each type;
	/// lTheme is unused.
	/// </summary>
	public void uploadRoadObjectPool(int lTheme)
	{
		if (this.poolROGO == null)
		{
			this.poolROGO = new GameObject("ROAD OBJECT POOL");
			this.poolROGO.transform.position = new Vector3(20000,10000,10000);
		}	
		eRoadObjectType rot = eRoadObjectType.Unknown;
		for (int i = 0; i < poolableObjects.Length; i++)
		{
			rot = poolableObjects[i];
			
			if (roadObjectPool.ContainsKey(rot))
			{
				for (int j = 0; j < roadObjectPool[rot].Count; j++)
				{
					DestroyImmediate(roadObjectPool[rot][j].gameObject);
				}
			}
		}
		this.roadObjectPool.Clear();
		for (int i = 0; i < poolableObjects.Length; i++)
		{
			this.roadObjectPool.Add(poolableObjects[i], new List<RoadObject>());
		}
		this.poolState++;
	}
	
	/// <summary>
	/// Objects that are already deactivated are skipped, so one object is not pooled twice.
	/// poolROGO must exist, which means uploadRoadObjectPool must have run first.
	/// </summary>
	public void addRoadObjectToPool(RoadObject ro)
	{
		if (roadObjectPool == null || ro.IsDeactivated)
			return;
		ro.transform.parent = poolROGO.transform;
		ro.transform.localPosition = Vector3.zero;
		ro.deactivate();
		
		roadObjectPool[ro.objectType].Add(ro);
	}
	
	/// <summary>
	/// rot must be a key created by uploadRoadObjectPool, or the dictionary lookup throws. When the
	/// pool is empty, the prefab is loaded from "Theme&lt;theme name&gt;/&lt;object name&gt;". Both
	/// paths activate the object before returning it.
	/// </summary>
	public RoadObject getRoadObjectFromPool(eRoadObjectType rot, int lTheme)
	{
		RoadObject ro = roadObjectPool[rot].Count > 0 ? roadObjectPool[rot][0] : null;
		if (ro == null)
		{
			Object prefab = Resources.Load("Theme" + ((eRoadTheme)lTheme).ToString()  + "/" + Util.getRoadObjectName(rot.ToString())) ;
			GameObject go =  (GameObject)Instantiate(prefab);
			ro = go.GetComponent<RoadObject>();
			ro.transform.parent = poolROGO.transform;
			ro.activate();
		}
		else
		{
			roadObjectPool[rot].RemoveAt(0);
			ro.activate();
		}
		return ro;
	}
	
	
	//road functions
	
	
	public bool isAnyRoadsExist()
	{
		return actualRoads.Count > 0;
	}
	
	public Road ActualRoad 
	{
		get{
			// Falls back to the oldest road until updateRoads has chosen a current road; this
			// throws if no road exists.
			return actRoad == null ? actualRoads[0]: actRoad;
		}
	}
	
	
	/// <summary>
	/// Example with a road length of 100: roads at z 0 and 100, dist 150. The first road ends at
	/// 100, and 150 &gt; 100 + 40, so it is pooled. The second road contains dist, becomes actRoad
	/// and reduces remainder to 100 - 50 = 50. Because 50 &gt; 0, one new road is placed at
	/// actZ[0].
	/// </summary>
	public void updateRoads(float dist)
	{	
		if (this.poolState < 2)
			return ;
		// Roads to remove are marked first and taken out afterwards, so the indices stay valid
		// while the loop runs.
		int[] removedIdxs = new int[actualRoads.Count];
		float remainder = GameBalance.ROAD_LENGTH;
		for (int i = 0; i < actualRoads.Count; i++)
		{
			float roadTransPosZ = actualRoads[i].RoadTrans.position.z + GameBalance.ROAD_LENGTH;
			if (dist > roadTransPosZ + eMinRemoveRoadDistance)
			{
				
				actualRoads[i].deactivate();
				addRoadToPool(actualRoads[i].rTheme, actualRoads[i]);
				removedIdxs[i] = 1;
			}
			else
			{	
				removedIdxs[i] = 0;
				if (dist < roadTransPosZ)
				{
					if (dist >= actualRoads[i].RoadTrans.position.z)
					{
						actRoad = actualRoads[i];
					}
				}
				// Only the part of each road still ahead of dist counts toward the required road
				// length ahead.
				if (dist < roadTransPosZ)
				{
					remainder -= roadTransPosZ - dist;
				}
				
			}
		}
		int n = actualRoads.Count;
		// Removing in reverse order keeps the lower indices still to be checked unchanged.
		for (int i = n - 1; i >= 0; i--)
		{
			if (removedIdxs[i] == 1)
				actualRoads.RemoveAt(i);
		}
		n = actualRoads.Count;
		// Caps the number of new roads per call at 1000.
		int maxNewRoads = 1000;
		
		levelTheme = User.Instance.getRoadTheme();
		
		
		for (; remainder > 0 && maxNewRoads > 0; remainder -= GameBalance.ROAD_LENGTH, maxNewRoads--)
		{
			Road road = getNextRoad(levelTheme);
			road.transform.parent = Gamelogic.Instance.gameWorld;
			road.transform.position = new Vector3(0, 0, actZ[0]);
			

			eRoadPatternType ep = generateRoadPatterns();
			road.createGroundRoadPattern(ep, levelTheme);
			
			actZ[0] += GameBalance.ROAD_LENGTH;
			actualRoads.Add(road);
		}
	}

	public void spawnRoadObject(eRoadObjectType erot, int[] range, int p = 0)
	{
		// Objects are always spawned into the oldest kept road's pattern.
		Road r = actualRoads[0];
		if (r != null)
		{
			r.RoadPattern.createRoadObject(erot, p, range);
		}
	}

	private eRoadPatternType generateRoadPatterns()
	{
		// The pattern comes from the user's last selected arena, unless a debug pattern is set.
		eRoadPatternType p = (eRoadPatternType)User.Instance.getLastSelectedArena();
		if (THPManager.Instance.DEBUG_PATTERN != eRoadPatternType.Invalid)
			return THPManager.Instance.DEBUG_PATTERN;
		else
			return p;
	}



	/// <summary>
	/// When the pool for this theme is empty, a new road is created, parented under the pool and
	/// tagged with the theme, so it can be returned to the pool later.
	/// </summary>
	public Road getRoadFromPool(int type)
	{
		Road r = roadPool[type].Count > 0 ? roadPool[type][0] : null;
		if (r == null)
		{
			Object prefab = Resources.Load(Util.getRoadResourceName(getRoadType(type))) ;
			GameObject go = (GameObject)Instantiate(prefab);
			r = go.GetComponent<Road>();
			r.transform.parent = this.poolGO.transform;
			r.rTheme = type;
		}
		else
		{
			roadPool[type].RemoveAt(0);
		}
		
		return r;
	}
	
	/// <summary>
	/// roadType must be a theme key created by uploadPool.
	/// </summary>
	public void addRoadToPool(int roadType, Road r)
	{
		if (this.poolGO == null)
			return;
		
		r.transform.parent = this.poolGO.transform;
		r.transform.localPosition = Vector3.zero;
		
		roadPool[roadType].Add(r);
	}

	public static eRoadType getRoadType(int theme)
	{
		// Unmatched values fall back to Forest_1.
		switch ((eRoadTheme)theme)
		{
		case eRoadTheme.Forest:
				return eRoadType.Forest_1;
		case eRoadTheme.Desert:
			return eRoadType.Desert_1;
		case eRoadTheme.Asia:
			return eRoadType.Asia_1;
		case eRoadTheme.BallRoom:
			return eRoadType.BallRoom_1;	
		case eRoadTheme.Unknown:
			return eRoadType.Unknown_1;
		}
		return eRoadType.Forest_1;
	}
	
	public Road getNextRoad(int theme)
	{	
		return getRoadFromPool(theme);
	}
	
	
	
	public void reset()
	{
		for (int i = 0; i < actZ.Length; i++)
		{
			actZ[i] = 0;
		}
		for (int i = 0; i < this.actualRoads.Count; i++)
		{	if (this.actualRoads[i] == null) continue;
			this.actualRoads[i].deactivate();
			this.addRoadToPool(actualRoads[i].rTheme, actualRoads[i]);
		}
		
		roadTypes.Clear();
		actualRoads.Clear();
		nextPatterns.Clear();
		RoadObjectElement.resetID();
	}
	
	public void clearRoadObjects()
	{
		
	}
	
	public RoadObject[] getActualRoadObjects()
	{
		return this.actRoad != null ? actRoad.getRoadObjects() : null;
	}
}
