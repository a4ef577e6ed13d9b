/*
 * Gives each road object slot an ID from a shared counter and picks the resource to spawn for a
 * type. Type ranges are checked in order: dynamic obstacles get a random variant, static obstacles
 * and death floors a stored object, fruits a fixed object and frogs the current theme's frog.
 * Spawner types are resolved in a switch, and the rest are loaded by resource name.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadObjectElement : MonoBehaviour {
	public eRoadObjectType objectType;
	public int SpawnChance = 100;
	[HideInInspector]
	public bool isPowerup;
	[HideInInspector]
	public int ID;
	/// <summary>
	/// Shared counter that RoadGenerator.reset sets back to 0, so IDs restart with each road reset.
	/// </summary>
	static int _ID = 0;

	public List<RoadObjectElement> linkedObjects = new List<RoadObjectElement>();
	public static void resetID()
	{
		_ID = 0;
	}
	
	void Awake()
	{
		// Post-increment, so the first element after a reset gets ID 0.
		this.ID = _ID++;
	}

	public static Object getRoadObjResource(eRoadObjectType _objectType)
	{
		// The theme is read from the user here and only used for frogs.
		eRoadTheme theme = (eRoadTheme)User.Instance.getRoadTheme();
		if (RoadObject.isDynamicObstacle(_objectType))
		{		
			eObstacleType oType = GameBalance.getRandomObstacle(_objectType);
			return Storage.Instance.getDynamicRoadObject(
				oType);
		}
		else   
		if (RoadObject.isStaticObstacle(_objectType) || RoadObject.isDeathFloor(_objectType))
		{
			return Storage.Instance.getStaticRoadObject(_objectType);
		}
		else if (RoadObject.isFruit(_objectType))
		{
			return Storage.Instance.getFixGameObject(_objectType);
		}
		else if (RoadObject.isFrog(_objectType))
		{		
			// Whatever frog type is asked for, the frog for the current theme is returned.
			return Storage.Instance.getStaticRoadObject(RoadObject.getFrogType(theme));
		}
		else 
		{
			Object res = null;
			switch (_objectType)
			{
			case eRoadObjectType.ButterFly:
				res = Storage.Instance.getFixGameObject(eRoadObjectType.ButterFly);
				break;
			case eRoadObjectType.FruitSpawner:
				// Random.Range(0,100) yields 0 to 99, so BUTTERFLY_CHANCE acts as a percentage.
				// The user and the game mode must both allow a butterfly.
				bool spawnBF =  UnityEngine.Random.Range(0,100) < GameBalance.BUTTERFLY_CHANCE && 
					(User.Instance.canSeeButterFly() && 
					 Gamelogic.GM() != null &&
					 Gamelogic.GM().CanGenerateButterFly);
				if (spawnBF)
				{
					res =  Storage.Instance.getFixGameObject(eRoadObjectType.ButterFly);
				// Spawning a butterfly resets the user's butterfly timer and notifies the game
				// mode.
				User.Instance.resetLastButterFlyTimer();
					if (Gamelogic.GM() != null)
						Gamelogic.GM().butterFlyGenerated();
				}
				else
				{
					// Otherwise one of the three fruit types, picked evenly.
					res = Storage.Instance.getFixGameObject(eRoadObjectType.Fruit_Apple + UnityEngine.Random.Range(0, 3));
				}
				break;
			case eRoadObjectType.CoinSpawner: 
				res = Storage.Instance.getFixGameObject(eRoadObjectType.Coin); 
				break;
			case eRoadObjectType.EggInvincible: 
				res = Storage.Instance.getFixGameObject(eRoadObjectType.EggInvincible); 
				break;
			case eRoadObjectType.PowerupSpawner: 
				// A powerup spawner always produces the timer egg.
				res = Storage.Instance.getFixGameObject(eRoadObjectType.EggTimer); 
				break;
			case eRoadObjectType.Gate: 
			case eRoadObjectType.GateSwitch: 
			case eRoadObjectType.SpikeTrap:
				res = Storage.Instance.getFixGameObject(_objectType);
				break;		
			default:
				// Any other type loads a resource by name; this returns null if no such resource
				// exists.
				res = Resources.Load(Util.getRoadObjectResourceName(_objectType)) ;
				break;
			}
			return res;		
		}		
	}
}
