/*
 * Base component for everything placed on a road. Static checks sort eRoadObjectType values by
 * numeric range or by fixed lists. Awake sets the cell footprint for the multi-cell types, and
 * activate and deactivate only toggle a flag and drop any attached object. destroyObject sends
 * poolable types back to RoadGenerator's pool and destroys all others.
 */
using UnityEngine;

public class RoadObject : MonoBehaviour {
	[HideInInspector]
	public int ID;
	[HideInInspector]
	public RoadPattern patternParent;
	public eRoadObjectType objectType = eRoadObjectType.DObstacle_1x1;
	[HideInInspector]
	public int[] objectCellSize = new int[2] {1,1};
	public bool needSpawnChilds;
	public bool isBreakAble = false;
	[HideInInspector]
	public bool isPowerup = false;

	/// <summary>
	/// A child object owned by this road object, destroyed on deactivate.
	/// </summary>
	GameObject attachedObj;


	private bool deactivated;

	public bool IsDeactivated
	{
		get
		{
			return this.deactivated;
		}
	}

	static readonly eRoadObjectType[] frogs = new eRoadObjectType[]{	eRoadObjectType.FrogAsia, 
		eRoadObjectType.FrogBallRoom,
		eRoadObjectType.FrogBattleGround, 
		eRoadObjectType.FrogDesert, 
		eRoadObjectType.FrogGreen 
	};
	/// <summary>
	/// Both bounds are exclusive, so only values 2–99 count.
	/// </summary>
	public static bool isDynamicObstacle(eRoadObjectType rot)
	{
		return (int)rot > 1 && (int)rot < 100;
	}
	
	public static bool isStaticObstacle(eRoadObjectType rot)
	{
		// Only values 102–149 count.
		return (int)rot > 101 && (int)rot < 150;
	}
	public static bool isDeathFloor (eRoadObjectType rot)
	{
		// Only values 302–399 count.
		return (int)rot > 301 && (int)rot < 400;
	}	
	
	public static bool isEgg(eRoadObjectType rot)
	{
		// Both bounds are inclusive.
		return (int)rot >= 209 && (int)rot <= 211;
	}
	
	public static bool isFruit(eRoadObjectType rot)
	{
		return (int)rot >= 205 && (int)rot <= 207;
	}
	
	public static eRoadObjectType getFrogType(eRoadTheme rt)
	{
		switch (rt)
		{
		case eRoadTheme.Forest:
			return eRoadObjectType.FrogGreen;
		case eRoadTheme.Desert:
			return eRoadObjectType.FrogDesert;
		case eRoadTheme.Asia:
			return eRoadObjectType.FrogAsia;
		case eRoadTheme.Unknown:
			return eRoadObjectType.FrogBattleGround;
		case eRoadTheme.BallRoom:
			return eRoadObjectType.FrogBallRoom;
		}
		return eRoadObjectType.FrogGreen;
	}
	
	/// <summary>
	/// Frogs are matched against the list, not a numeric range.
	/// </summary>
	public static bool isFrog(eRoadObjectType rt)
	{
		for (int i = 0; i < frogs.Length; i++)
		{
			if (frogs[i] == rt)
				return true;
		}
		return false;	
	}
	
	
	
	
	/// <summary>
	/// Same table as in Awake; any other type stays {1, 1}. Example: _3x1_fence gives {1, 3}.
	/// </summary>
	public static int[] getObjectSize(eRoadObjectType rt)
	{
		int[] r = new int[2] {1,1};
		switch (rt)
		{
		case eRoadObjectType.DObstacle_2x2:
			r[1] = 2;
			r[0] = 2;
			break;
		case eRoadObjectType.DObstacle_3x2:
			r[1] = 3;
			r[0] = 2;
			break;
		case eRoadObjectType.DObstacle_5x2:
			r[1] = 5;
			r[0] = 2;
			break;
		case eRoadObjectType._2x1_fence:
			r[1] = 2;
			r[0] = 1;
			break;
		case eRoadObjectType._3x1_fence:
			r[1] = 3;
			r[0] = 1;
			break;
		}
		return r;
	}
	

	// Use this for initialization
	void Awake ()
	{ 
		// The subclass hook runs before the cell size is set.
		this.awaken();
		switch (this.objectType)
		{
		case eRoadObjectType.DObstacle_2x2:
			this.objectCellSize[1] = 2;
			this.objectCellSize[0] = 2;
			break;
		case eRoadObjectType.DObstacle_3x2:
			this.objectCellSize[1] = 3;
			this.objectCellSize[0] = 2;
			break;
		case eRoadObjectType.DObstacle_5x2:
			this.objectCellSize[1] = 5;
			this.objectCellSize[0] = 2;
			break;
		case eRoadObjectType._2x1_fence:
			this.objectCellSize[1] = 2;
			this.objectCellSize[0] = 1;
			break;
		case eRoadObjectType._3x1_fence:
			this.objectCellSize[1] = 3;
			this.objectCellSize[0] = 1;
			break;
		}
	}

	protected virtual void awaken()
	{

	}

	public virtual string getObjectTypeString()
	{
		return Util.getRoadObjectResourceName(this.objectType);
	}

	void Start ()
	{

	}


	public virtual void activate()
	{
		this.deactivated = false;
	}

	public virtual void deactivate()
	{
		this.deactivated = true;
		if (this.attachedObj != null)
		{
			Destroy (this.attachedObj);
			this.attachedObj = null;
		}
	}

	/// <summary>
	/// The object is moved to this transform's world position and becomes a child, so it follows
	/// this object.
	/// </summary>
	public void attachObject(GameObject go)
	{
		this.attachedObj = go;
		go.transform.parent =  this.transform;
		go.transform.position = this.transform.position;
	}

	public virtual void activatedBySwitcher()
	{

	}
	
	public bool isDeathFloor()
	{
		return RoadObject.isDeathFloor(this.objectType);
	}
	public bool isEgg()
	{
		return RoadObject.isEgg(this.objectType);
	}
	
	public bool isFrog()
	{
		return RoadObject.isFrog(this.objectType);
	}
	
	public bool isButterFly()
	{
		return this.objectType == eRoadObjectType.ButterFly;
	}

	public bool isGate()
	{
		return this.objectType == eRoadObjectType.Gate;
	}
	
	public bool isTrap()
	{
		return this.objectType == eRoadObjectType.SpikeTrap;
	}

	/// <summary>
	/// Poolable types go through addRoadObjectToPool, which deactivates them, and immediately is
	/// then ignored.
	/// </summary>
	public virtual void destroyObject(bool immediately = false)
	{
		if (RoadGenerator.isPoolableObject(this.objectType))
		{
			RoadGenerator.Instance.addRoadObjectToPool(this);
		}
		else
		{
			if (immediately)
				DestroyImmediate(this.gameObject);
			else 
				Destroy(this.gameObject);
		}
	}
}
