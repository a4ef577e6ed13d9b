/*
 * Keeps a grid of cells (0 free, 1 occupied) for one road pattern and spawns its road objects into
 * it. createRoadObjects must run first. It allocates every row, turns each child RoadObjectElement
 * into a RoadObject (pooled or instantiated) by spawn chance, marks each object's rotated
 * footprint and wires switchers to their linked objects. createRoadObject later drops single
 * objects into a random free cell, while moving objects read and write the same grid. Rows come
 * from local z and columns from local x, truncated and clamped into the grid.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RoadPattern:MonoBehaviour {
	
	public eRoadPatternType	rpType;
	public eRoadPatternDiff	difficulty;
	
	[HideInInspector]
	public List<RoadObject> roadObjects = new List<RoadObject>();
	[HideInInspector]
	public RoadObjectElement[] roadObjectElements;
	public bool canStartPattern = true;
	
	[HideInInspector]
	public int[][] cells = new int[GameBalance.PATTERN_SIZE[0]][];
	private bool isActivated = false;
	
	private List<int[]> dfreeCells = new List<int[]>();
	private Transform roadTrans;
	
    private static int _ID = 0;
    private int ID;
	
	private GameObject roParent = null;
	
	public Transform RoadTrans {
		get {return roadTrans;}
		set {roadTrans = value;}
	}
	
	void Awake() {
		this.ID = _ID++;
		roadObjects.Clear();
	}
	
	/// <summary>
	/// If p is above 0, the cell comes from quadrant region p. Otherwise it is a border cell of
	/// range (start row, start column, end row, end column) or of the whole grid. The method
	/// returns without spawning when no cell is found.
	/// </summary>
	public void createRoadObject(eRoadObjectType erot, int p, int[] range = null) {
		eRoadTheme theme = (eRoadTheme) User.Instance.getRoadTheme();
		RoadObject ro = null;
		int[] freeCell = p <= 0 ? getFreeCell(range) : getFreeCellByRegion(p);
		
		if(freeCell == null)
			return;
		if(!RoadGenerator.isPoolableObject(erot)) {
			var tmpObj = RoadObjectElement.getRoadObjResource(erot);
			GameObject tmpGO = Instantiate(tmpObj) as GameObject;
			ro = tmpGO.GetComponent<RoadObject>();
		}
		else {
			ro = RoadGenerator.Instance.getRoadObjectFromPool(erot, (int)theme);
		}
		if(RoadObject.isFruit(erot)) {
			Fruit fruitComp = ro.GetComponent<Fruit>();
			if(fruitComp != null) {
				fruitComp.slotOnArena = p;
				Gamelogic.GM().setFruitData(p, freeCell[0], freeCell[1]);
			}
		}
		
		ro.transform.parent = transform;
		cells[freeCell[0]][freeCell[1]] = 1;
		// The column becomes local x and the row local z, each plus 0.5 for the cell centre; cell
		// {2,5} goes to (5.5, 0, 2.5).
		ro.transform.localPosition = new Vector3(freeCell[1] + 0.5f, 0, freeCell[0] + 0.5f);
		ro.transform.eulerAngles = new Vector3(0, 0, 0);
		ro.patternParent = this;
		
		if(ro.isButterFly())
			Gamelogic.GM().ButterFly = ro;
		roadObjects.Add(ro);
	}
	
	public void createRoadObjects() {
		// init cells
		for(int i=0; i<cells.Length; ++i) {
			cells[i] = new int[GameBalance.PATTERN_SIZE[1]];
			for(int j=0; j<cells[i].Length; ++j) {
				cells[i][j] = 0;
			}
		}
		
		roadObjectElements = GetComponentsInChildren<RoadObjectElement>();
		roParent = null;
		// The holder for used element markers exists only in play mode; in edit mode every element
		// spawns and stays in place.
		if(Application.isPlaying) {
			roParent = new GameObject("RO_Parent");
			roParent.transform.parent = transform;
		}
		
		List<Switcher> switchers = new List<Switcher>();
		eRoadTheme theme = (eRoadTheme) User.Instance.getRoadTheme();
		for(int i=0; i<roadObjectElements.Length; ++i) {
			// Range(0, 100) returns 0 to 99, so a SpawnChance of 0 never spawns and 100 always
			// does. In edit mode every element spawns regardless.
			bool spawn = (UnityEngine.Random.Range(0, 100) < roadObjectElements[i].SpawnChance);
			if(Application.isPlaying && !spawn)
				continue;
			RoadObject ro = null;
			if(!RoadGenerator.isPoolableObject(roadObjectElements[i].objectType)) {
				var tmpObj = RoadObjectElement.getRoadObjResource(roadObjectElements[i].objectType);
				GameObject tmpGO = Instantiate(tmpObj) as GameObject;
				ro = tmpGO.GetComponent<RoadObject>();
			}
			else {
				ro = RoadGenerator.Instance.getRoadObjectFromPool(roadObjectElements[i].objectType, (int)theme);
			}
			// The element's ID is copied so the switcher wiring below can match objects to linked
			// elements.
			ro.ID 						= roadObjectElements[i].ID;
			ro.transform.parent 		= roadObjectElements[i].transform.parent;
			ro.transform.position 		= roadObjectElements[i].transform.position;
			ro.transform.eulerAngles	= roadObjectElements[i].transform.eulerAngles;
			ro.patternParent	= this;
			if(ro.isButterFly())
				Gamelogic.GM().ButterFly = ro;
			
			roadObjects.Add(ro);
			if(ro is Switcher) {
				((Switcher)ro).linkedObjects = roadObjectElements[i].linkedObjects;
				switchers.Add((Switcher)ro);
			}
			
			// Mark used cells
			int[] pos = updateCell(ro.transform.localPosition, 1);
			int cI = 0, cJ = 0;
			int[] sPos = new int[2];
			int[] ePos = new int[2];
			switch(Mathf.RoundToInt(ro.transform.eulerAngles.y)) {
            case 90:
				sPos = new int[] {0, -(ro.objectCellSize[0]-1)};
				ePos = new int[] {ro.objectCellSize[1], 1};
                break;
            case 180:
				sPos = new int[] {-(ro.objectCellSize[0]-1), -(ro.objectCellSize[1]-1)};
				ePos = new int[] {1, 1};
                break;
            case 270:
				sPos = new int[] {-(ro.objectCellSize[1]-1), 0};
				ePos = new int[] {1, ro.objectCellSize[0]};
                break;
            default:
				ePos = new int[] {ro.objectCellSize[0], ro.objectCellSize[1]};
				break;
            }
			
			for(int x=sPos[0]; x<ePos[0]; ++x) {
				cI = pos[0] - x;
				for(int y=sPos[1]; y<ePos[1]; ++y) {
					cJ = pos[1] + y;
					if(cI >= cells.Length || cI < 0 || cJ >= cells[cI].Length || cJ < 0)
						continue;
					cells[cI][cJ] = 1;
				}
			}
			
			if(Application.isPlaying)
				roadObjectElements[i].transform.parent = roParent.transform;
		}
		// Each switcher drives the objects created from its element's linked elements (same ID).
		for(int s=0; s<switchers.Count; ++s) {
			for(int l=0; l<switchers[s].linkedObjects.Count; ++l) {
				for(int o=0; o<roadObjects.Count; ++o) {
					if(roadObjects[o].ID == switchers[s].linkedObjects[l].ID)
						switchers[s].connectedObject.Add(roadObjects[o]);
				}
			}
		}
	}
	
	/// <summary>
	/// Truncates z to a row and x to a column and clamps both, so out-of-grid positions land on an
	/// edge cell. It then writes val there and returns {row, column}.
	/// </summary>
	public int[] updateCell(Vector3 pos, int val) {
		int cX = Mathf.Clamp((int)pos.z, 0, cells.Length-1);
		int cZ = Mathf.Clamp((int)pos.x, 0, cells[cX].Length-1);
		cells[cX][cZ] = val;
		return new int[] {cX, cZ};
	}
	
	public int[] getCells(Vector3 pos) {
		int cX = Mathf.Clamp((int)pos.z, 0, cells.Length-1);
		int cZ = Mathf.Clamp((int)pos.x, 0, cells[cX].Length-1);
		
		return new int[] {cX, cZ};
	}
	
	/// <summary>
	/// Collects free cells only on the four edges of the range rectangle, skipping those
	/// isInFruitsRange reports; corners are visited by both loops and listed twice. If the border
	/// has none, all free cells in the grid are taken without the fruit check, so null means the
	/// grid is full.
	/// </summary>
	public int[] getFreeCell(int[] range) {
		List<int[]> freeCells = new List<int[]>();
		int[] start = range != null ? new int[] {range[0], range[1]} : new int[] {0, 0};
		int[] end	= range != null ? new int[] {range[2], range[3]} : new int[] {cells.Length-1, cells[0].Length-1};
		for(int j=start[1]; j<=end[1]; ++j) {
			if(cells[start[0]][j] == 0 && !Gamelogic.GM().isInFruitsRange(start[0], j))
				freeCells.Add(new int[] {start[0], j});
			
			if(cells[end[0]][j] == 0 && !Gamelogic.GM().isInFruitsRange(end[0], j))
				freeCells.Add(new int[] {end[0], j});
		}
		for(int i=start[0]; i<=end[0]; ++i) {
			if(cells[i][start[1]] == 0 && !Gamelogic.GM().isInFruitsRange(i, start[1]))
				freeCells.Add(new int[] {i, start[1]});
			
			if(cells[i][end[1]] == 0 && !Gamelogic.GM().isInFruitsRange(i, end[1]))
				freeCells.Add(new int[] {i, end[1]});
		}
		
		if(freeCells.Count == 0) {
			start = new int[] {0, 0};
			end	= new int[] {cells.Length-1, cells[0].Length-1};
			
			for(int i=start[0]; i<=end[0]; ++i) {
				for(int j=start[1]; j<=end[1]; ++j) {
					if(cells[i][j] == 0)
						freeCells.Add(new int[] {i, j});
				}
			}
		}
		
		return freeCells.Count > 0 ? freeCells[UnityEngine.Random.Range(0, freeCells.Count)] : null;
	}
	
	public int[] getFreeCellByRegion(int region) {
		List<int[]> freeCells 	= new List<int[]>();
		// Regions 1 and 2 scan the first half of the rows and 3 and 4 the second half; odd regions
		// take the first half of the columns and even ones the second. On an 8×8 grid, region 3
		// scans rows 4–7 and columns 0–3.
		int[] start 			= new int[] {region < 3 ? 0 :(GameBalance.PATTERN_SIZE[0]/2), region%2 == 1 ? 0 :(GameBalance.PATTERN_SIZE[1]/2)};
		int[] end				= new int[] {start[0] + GameBalance.PATTERN_SIZE[0]/2, start[1] + GameBalance.PATTERN_SIZE[1]/2};

		for(int i=start[0]; i<end[0]; ++i) {
			for(int j=start[1]; j<end[1]; ++j) {
				if(cells[i][j] == 0 && !Gamelogic.GM().isInFruitsRange(i, j))
					freeCells.Add(new int[] {i, j});
			}
		}

		return freeCells.Count > 0 ? freeCells[UnityEngine.Random.Range(0, freeCells.Count)] : null;
	}
	
	/// <summary>
	/// Returns a mask for the clamped cell: 0 is row−1, 1 is row+1, 2 is column+1 and 3 is
	/// column−1. An entry is 0 when that neighbour is off the grid or holds 1.
	/// </summary>
	public int[] getEnabledMoveTarget(Vector3 pos) {
		int cX = Mathf.Clamp((int)pos.z, 0, cells.Length-1);
		int cZ = Mathf.Clamp((int)pos.x, 0, cells[cX].Length-1);
		int[] enabledCells = new int[] {1,1,1,1};
		// Getting all enabled cells for the current position
		if(cX == 0 || ((cX-1 >= 0) && cells[cX-1][cZ] == 1))
			enabledCells[0] = 0;
		if(cX >= cells.Length-1 || ((cX+1 <= cells.Length-1) && cells[cX+1][cZ] == 1))
			enabledCells[1] = 0;
		if(cZ == 0 || ((cZ-1 >= 0) && cells[cX][cZ-1] == 1))
			enabledCells[3] = 0;
		if(cZ >= cells[cX].Length-1 || ((cZ+1 <= cells[cX].Length-1) && cells[cX][cZ+1] == 1))
			enabledCells[2] = 0;
		return enabledCells;
	}
	
	public bool isObstacleOnPos(Vector3 pos) {
		int cX = Mathf.Clamp((int)pos.z, 0, cells.Length-1);
		int cZ = Mathf.Clamp((int)pos.x, 0, cells[cX].Length-1);
		return cells[cX][cZ] == 1;
	}
	
	public RoadObject[] getRoadObjects() {
		return roadObjects.ToArray();
	}
	
	public void activate() {
		if(isActivated)
			return;
		isActivated = true;
	}
	
	public void clearRoadObjects() {
		for(int i=0; i<roadObjects.Count; ++i) {
			if(roadObjects[i] != null)
				roadObjects[i].destroyObject(false);
			// Removing index i and stepping i back keeps the loop at index 0 until the list is
			// empty; null entries are simply dropped.
			roadObjects.RemoveAt(i); --i;
		}
	}
	
	public void deactivate(bool forceDeactivate=false) {
		if(!isActivated && !forceDeactivate)
			return;
		isActivated = false;
	}
}
