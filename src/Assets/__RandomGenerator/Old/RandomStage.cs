/*
 * Generates a random grid dungeon when the component starts. It sizes a square map of Struct_Map
 * cells from the static stage level, places an exit cell on the row beside one border, then runs
 * random-walk corridors until more than 30% of all cells are open floor. It then randomly fills
 * some cells inside wide open areas, instantiates floor, wall, roof and laser-trap prefabs under
 * this transform, and gives the child Mobs and MobSpawnGates duplicators counts derived from the
 * level. The finished map stays in theMap, so other components can reach it through oneThis and
 * ask for floor positions with the RandomPosition methods and EdgePosition.
 */
using UnityEngine;

public class RandomStage : MonoBehaviour
{
	/// <summary>
	/// Set at the start of Do and cleared in OnDestroy, so it only points at a stage that exists.
	/// </summary>
	public static RandomStage oneThis;



	/// <summary>
	/// Every SetByLevel call here passes stageLevel - 20, so at level 20 a setting yields its
	/// abase, clamped to its min and max.
	/// </summary>
	public static int stageLevel = 1;
	/// <summary>
	/// isRescueBot and isCat are one-shot flags: Do spawns one extra object for each flag that is
	/// set, then resets it, so each flag only affects the next stage generated.
	/// </summary>
	public static bool isRescueBot;
	public static bool isCat;



	public GameObject floor0;
	public GameObject wall0;
	public GameObject wall_0;
	public GameObject door0;
	public GameObject blackRoof0;
	public GameObject laserTrap0;
	public GameObject room0;
	/// <summary>
	/// Indexed [x, y]. isVoid means open floor, isDone marks cells where a corridor walk stops (the
	/// border and the exit area), and isPainted marks cells already built or occupied, which the
	/// placement loops skip.
	/// </summary>
	public Struct_Map[,] theMap;
	int mapSize;
	/// <summary>
	/// Cells turned into floor by Aisle. Only Aisle increments it, and it ends the corridor loop in
	/// Do.
	/// </summary>
	int voidCount;

	/// <summary>
	/// Each setting turns a level into a count through SetByLevel, so its divide must not be zero.
	/// </summary>
	public Class_SetByLevel mapSizeClass;
	public Class_SetByLevel machinesClass;
	public Class_SetByLevel mobs1Class;
	public Class_SetByLevel mobs2Class;
	public Class_SetByLevel gatesClass;

	/// <summary>
	/// Set by Pattern_ExitArea and cleared in OnDestroy.
	/// </summary>
	public static GameObject exitDoor;



	public string fileNameToImport = ".xml";



	public struct Struct_Point{
		public int x, y;
		public Struct_Point (int _x, int _y)
		{
			x = _x;
			y = _y;
		}
	}

	public struct Struct_Map{
		public bool isVoid;
		public bool isPainted;
		public bool isDone;
		public Struct_Map (bool isFuck)
		{
			isVoid = false;
			isPainted = false;
			isDone = false;
		}
	}

	/// <summary>
	/// Serializable so the values can be set in the inspector; SetByLevel reads them as Clamp(abase
	/// + level / divide, min, max).
	/// </summary>
	[System.Serializable]
	public class Class_SetByLevel{
		public int abase;
		public int divide;
		public int min;
		public int max;
	}
	public struct Struct_SetByLevel{
		public int abase;
		public int divide;
		public int min;
		public int max;
		public Struct_SetByLevel (int _abase, int _divide, int _min, int _max)
		{
			abase = _abase;
			divide = _divide;
			min = _min;
			max = _max;
		}
	}



	void Start(){
		Do();
	}

	/// <summary>
	/// Each block below reads theMap as the previous blocks left it, so their order must be kept:
	/// the grid first, then the exit, corridors, thinning, prefab instantiation and finally the mob
	/// counts.
	/// </summary>
	void Do(){
		oneThis = this;

		// Example: abase 12, divide 5, min 10, max 30 and stageLevel 45 give 12 + 25 / 5 = 17
		// cells per side.
		mapSize = SetByLevel (mapSizeClass, stageLevel - 20);

if (Application.loadedLevelName=="PvP") {
	mapSize = 10;
}


		theMap = new Struct_Map[mapSize, mapSize];
		for (int x = 0; x < mapSize; x++) {
			for (int y = 0; y < mapSize; y++) {
				theMap [x, y] = new Struct_Map(false);

				// Border cells start as done, so Aisle always stops on reaching them and never
				// carves them. That keeps every void cell inside the grid, which the neighbour
				// lookups below depend on.
				if (x == 0 || y == 0 || x == mapSize - 1 || y == mapSize - 1) {
					theMap [x, y].isDone = true;
				}
			}
		}

		// x is drawn from 2 to mapSize - 3, so the exit's side cells x - 1 and x + 1 stay off the
		// side borders. Row y - 1 is the border row.
		Struct_Point cur = new Struct_Point (Random.Range (2, mapSize-2), 1);
		Pattern_ExitArea (cur.x, cur.y);

		// Each pass starts a corridor from the done cell where the previous walk stopped. On a
		// border, the walk steps one cell inward and heads away from that border. Otherwise, as on
		// the first pass from the exit cell, it steps to +y. Direction codes ±1 move along x and
		// ±2 along y.
		while(true){
			sbyte dir;
			if (cur.x == 0) {
				dir = 1;
				cur.x++;
			} else if(cur.x == mapSize-1){
				dir = -1;
				cur.x--;
			}else if(cur.y == 0){
				dir = 2;
				cur.y++;
			}else if(cur.y == mapSize-1){
				dir = -2;
				cur.y--;
			}else{
				dir = 2;
				cur.y++;
			}
	
			cur = Aisle (dir, cur.x, cur.y);
			// The limit counts border cells too. With mapSize 20, the loop stops once more than
			// 120 cells are floor.
			if (voidCount > mapSize * mapSize * 0.3f) {
				break;
			}
		}

		// This pass looks at cells whose own cell and all four diagonal neighbours are floor. It
		// counts solid left/right and up/down neighbours. If neither axis is closed on both sides,
		// the cell has a 50% chance to become solid. An open 3x3 block scores 0 and 0, so its
		// centre may become a pillar. Cells in one-wide corridors keep their two walls and are
		// never filled.
		for (int x = 2; x < mapSize - 2; x++) {
			for (int y = 2; y < mapSize - 2; y++) {
				byte iCountWidth = 0;
				byte iCountHeight = 0;
				if (!theMap [x - 1, y - 1].isVoid)continue;
				if (!theMap [x, y - 1].isVoid) iCountHeight++;
				if (!theMap [x + 1, y - 1].isVoid)continue;
				if (!theMap [x - 1, y].isVoid) iCountWidth++;
				if (!theMap [x, y].isVoid)continue;
				if (!theMap [x + 1, y].isVoid) iCountWidth++;
				if (!theMap [x - 1, y + 1].isVoid)continue;
				if (!theMap [x, y + 1].isVoid) iCountHeight++;
				if (!theMap [x + 1, y + 1].isVoid)continue;
				if (iCountWidth < 2 && iCountHeight < 2) {
					if (Random.Range (0, 2) == 0) {
						theMap [x, y].isVoid = false;
					}
				}
			}
		}

		for (int i = 0; i < 0; i++) {
			for (int ii = 0; ii < mapSize*mapSize*4; ii++) {
				Struct_Point p = new Struct_Point (Random.Range (1, mapSize - 3), Random.Range (1, mapSize - 3));
				if (IsVacantSpace (p.x, p.y, 3, 3)) {
					if (IsBlackSpace (p.x, p.y, 3, 3)) {
						if (!IsBlackSpace (p.x + 1, p.y + 1 - 2, 1, 1)) {
							Pattern_Room (p.x, p.y, 0);
							break;
						}
						if (!IsBlackSpace (p.x + 1, p.y + 1 + 2, 1, 1)) {
							Pattern_Room (p.x, p.y, 1);
							break;
						}
						if (!IsBlackSpace (p.x + 1 - 2, p.y + 1, 1, 1)) {
							Pattern_Room (p.x, p.y, 2);
							break;
						}
						if (!IsBlackSpace (p.x + 1 + 2, p.y + 1, 1, 1)) {
							Pattern_Room (p.x, p.y, 3);
							break;
						}


					}
				}
			}
		}



		// Budget of laser traps. It is forced to 0 below stageLevel 28 and in the PvP scene.
		// Whatever the traps do not use later becomes the machine mob count.
		int iMachine = SetByLevel (machinesClass, stageLevel - 20);
		if (stageLevel - 20 < 8) {
			iMachine = 0;
		}
if (Application.loadedLevelName=="PvP") {
	iMachine = 0;
}
		for (int x = 0; x < mapSize; x++) {
			for (int y = 0; y < mapSize; y++) {
				Vector3 p = XYPosition (x, y);
				if (theMap [x, y].isPainted) {
					continue;
				}
				// Each side that faces a solid cell gets a wall prefab, wall0 on the left and down
				// sides and wall_0 on the right and up sides, each turned to face the cell.
				if (theMap [x, y].isVoid) {
					GameObject go = Instantiate (floor0, p, Quaternion.LookRotation (transform.up, transform.forward)) as GameObject;
					go.transform.parent = transform;

					bool isWall_right = false;
					bool isWall_left = false;
					bool isWall_up = false;
					bool isWall_down = false;

					GameObject go2 = null;

					if (!theMap [x - 1, y].isVoid) {
						go2 = Instantiate (wall0, p, Quaternion.LookRotation (transform.right)) as GameObject;
						go2.transform.parent = transform;
							isWall_left = true;
					}
					if(!theMap [x + 1, y].isVoid){
						go2 = Instantiate (wall_0, p, Quaternion.LookRotation (-transform.right)) as GameObject;
						go2.transform.parent = transform;
							isWall_right = true;
					}
					if(!theMap [x, y - 1].isVoid){
						go2 = Instantiate (wall0, p, Quaternion.LookRotation (-transform.forward)) as GameObject;
						go2.transform.parent = transform;
							isWall_down = true;
					}
					if(!theMap [x, y + 1].isVoid){
						go2 = Instantiate (wall_0, p, Quaternion.LookRotation (transform.forward)) as GameObject;
						go2.transform.parent = transform;
							isWall_up = true;
					}
					// A trap is only placed in a straight corridor cell walled on both opposite
					// sides and open on the other two. It has a 1-in-6 chance there, faces a
					// random way along the open axis, and is marked painted so RandomPositionA
					// will not pick that cell.
					if(iMachine > 0 && laserTrap0 != null){
						if(isWall_right && isWall_left){
						if(!isWall_up && !isWall_down){
						if(Random.Range(0, 6) == 0){
							GameObject go3 = Instantiate(laserTrap0, p, Quaternion.LookRotation(transform.right)) as GameObject;
								if(Random.Range(0,2) == 0){
									go3.transform.rotation = Quaternion.LookRotation(-transform.right);
								}
								go3.SetActive(true);
								iMachine--;
								theMap[x, y].isPainted = true;
						}
						}
						}else if(isWall_up && isWall_down){
							if(!isWall_right && !isWall_left){
							if(Random.Range(0, 6) == 0){
							GameObject go3 = Instantiate(laserTrap0, p, Quaternion.LookRotation(transform.forward)) as GameObject;
								if(Random.Range(0,2) == 0){
									go3.transform.rotation = Quaternion.LookRotation(-transform.forward);
								}
								go3.SetActive(true);
								iMachine--;
								theMap[x, y].isPainted = true;
							}
							}
						}
					}


					// Removes the light child on cells where x + y is even, a checkerboard that
					// leaves about half the floors lit.
					if((x+y) % 2 == 0){
						Destroy(go.transform.FindChild("light").gameObject);
					}
				} else {
					// Solid cells get a roof. Its NavMeshObstacle child stays only when a floor
					// cell touches it orthogonally. The bounds checks are needed because solid
					// cells include the border.
					GameObject go = Instantiate (blackRoof0, p, transform.rotation) as GameObject;
					go.transform.parent = transform;
					if (x > 0) {
					if (theMap [x - 1, y].isVoid) {
							continue;
					}
					}
					if (x < mapSize - 1) {
					if (theMap [x + 1, y].isVoid) {
							continue;
					}
					}
					if (y > 0) {
					if (theMap [x, y - 1].isVoid) {
							continue;
					}
					}
					if (y < mapSize - 1) {
					if (theMap [x, y + 1].isVoid) {
							continue;
					}
					}
					Destroy (go.transform.FindChild ("NavMeshObstacle").gameObject);
				}
			}
		}

		// Falls back to the PvP arena object. One of the two must exist, or the next line throws.
		var theRandomDungeon = GameObject.Find ("RandomDungeon");
		if (theRandomDungeon == null) {
			theRandomDungeon = GameObject.Find("PvPArena");
		}

		theRandomDungeon.transform.Find("FOWSystem").gameObject.SetActive(true);

		// No keys when a rescue bot is involved. Otherwise levels 61 to 70 need one key and levels
		// above 70 need two.
		byte iKeyCount = 0;
		if(isRescueBot || RescueBot.oneThis != null){

		}else if(stageLevel > 70){
			iKeyCount = 2;
		}else if(stageLevel > 60){
			iKeyCount = 1;
		}
		theOne.oneThis.oneShooterRoot.haveKeysCount = 0;
		theOne.oneThis.oneShooterRoot.mustHaveKeysCount = iKeyCount;


		// Pattern 1 is the default, 2 applies when a spawn-gate manager exists, and 0 when a PvP
		// bot exists. The PvP check comes last, so it wins over the other two.
		byte iPatternMob = 1;
		if (FindObjectOfType<MobSpawnGateManager> () != null) {
			iPatternMob = 2;
		}
		if(FindObjectOfType<PvPBot>() != null){
			iPatternMob = 0;
		}


		if (iPatternMob > 0) {
			int iMob2 = 0;
			if (iPatternMob == 1) {
				iMob2 = SetByLevel (mobs1Class, stageLevel - 20);
			} else if (iPatternMob == 2) {
				iMob2 = SetByLevel (mobs2Class, stageLevel - 20);
				iMachine = 0;
			}
			
			int iMob = iMob2 + iMachine + iKeyCount;
			transform.Find ("Mobs").GetComponent<MobsManager> ().mobAs = new Transform[iMob];
			
			int iSD = transform.Find ("Mobs").GetComponent<SimpleDuplicate> ().quantitys.Length;
			// Slot 0 holds keys and slot 1 machines. The ordinary mobs are dealt round-robin from
			// slot 2, so with 5 slots and 7 mobs slots 2, 3 and 4 get 3, 2 and 2. This needs at
			// least three slots whenever any ordinary mobs are requested.
			int[] aSD = new int[iSD];
			for (int i = 0; i < aSD.Length; i++) {
				aSD [i] = 0;
			}
			aSD [0] = iKeyCount;
			aSD [1] = iMachine;
			
			int iMobKind = 2;
			while (iMob2 > 0) {
				aSD [iMobKind]++;
				iMob2--;
				iMobKind++;
				if (iMobKind == iSD) {
					iMobKind = 2;
				}
			}
			transform.FindChild ("Mobs").GetComponent<SimpleDuplicate> ().quantitys = aSD;
			transform.FindChild ("Mobs").GetComponent<SimpleDuplicate> ().Do ();

			if (iPatternMob == 2) {
				// The gate count is written into the first quantity of the gate duplicator before
				// it runs.
				int iSD_gate = SetByLevel (gatesClass, stageLevel - 20);
				transform.FindChild ("MobSpawnGates").GetComponent<SimpleDuplicate> ().quantitys [0] = iSD_gate;
				transform.FindChild ("MobSpawnGates").GetComponent<SimpleDuplicate> ().Do ();
			}
		}

		if(isRescueBot){
			isRescueBot = false;
			GameObject go = Instantiate(theOne.oneThis.gos[19]) as GameObject;
			go.transform.parent = transform.Find("locater04_KennyBot");
		}
		if(isCat){
			isCat = false;
			GameObject go = Instantiate(theOne.oneThis.gos[27]) as GameObject;
			go.transform.parent = transform.Find("playerStartPoint");
		}
	}

	public int SetByLevel(Class_SetByLevel a, int level){
		// Integer division truncates toward zero. With divide 5, level -7 adds -1 and level 7 adds
		// 1.
		return Mathf.Clamp(a.abase + level / a.divide, a.min, a.max);
	}

	/// <summary>
	/// Random walk that carves every cell it visits until it lands on a done cell, then returns
	/// that cell. Each step goes forward along codeNumber's axis with chance 1/3, or to either side
	/// with chance 1/3 each, and never moves backward.
	/// </summary>
	Struct_Point Aisle(sbyte codeNumber, int x, int y){
		while(true){
			if(theMap[x,y].isDone){
				break;
			}
			if(!theMap[x, y].isVoid){
				theMap[x, y].isVoid = true;
				voidCount++;
			}
			int i = Random.Range(-1, 2);
			switch(codeNumber){
			case -1:
				if(i == -1){
					y--;
				}else if(i == 1){
					y++;
				}else{
					x--;
				}break;
			case 1:
				if(i == -1){
					y--;
				}else if(i == 1){
					y++;
				}else{
					x++;
				}break;
			case -2:
				if(i == -1){
					x--;
				}else if(i == 1){
					x++;
				}else{
					y--;
				}break;
			case 2:
				if(i == -1){
					x--;
				}else if(i == 1){
					x++;
				}else{
					y++;
				}break;
			default:Debug.Log("error");break;
			}
		}
		return new Struct_Point(x, y);
	}

	void Pattern_Test(int x, int y){
		theMap [x, y].isVoid = true;
		theMap [x - 1, y - 1].isVoid = true;
		theMap [x - 1, y + 1].isVoid = true;
		theMap [x + 1, y - 1].isVoid = true;
		theMap [x + 1, y + 1].isVoid = true;
		for (int i = x - 2; i < x + 3; i++) {
			for (int ii = y - 2; ii < y + 3; ii++) {
				theMap [i, ii].isDone = true;
			}
		}
	}

	/// <summary>
	/// Opens (x, y) between solid cells on its left, right and below. It moves the exit trigger
	/// there, builds the floor, two side walls and the door, and marks the cell painted. It also
	/// marks the 3x2 block around it done, so walks stop there instead of cutting around the exit.
	/// </summary>
	void Pattern_ExitArea(int x, int y){
		theMap [x - 1, y - 1].isVoid = false;
		theMap [x, y - 1].isVoid = false;
		theMap [x + 1, y - 1].isVoid = false;
		theMap [x - 1, y    ].isVoid = false;
		theMap [x, y    ].isVoid = true;
		theMap [x + 1, y    ].isVoid = false;

		Vector3 p = XYPosition (x, y);
		GameObject.Find ("triggerExit").transform.position = p;
		Instantiate (floor0, p, Quaternion.LookRotation (transform.up, transform.forward));

		Instantiate (wall0, p, Quaternion.LookRotation (transform.right));
		Instantiate (wall0, p, Quaternion.LookRotation (-transform.right));

		exitDoor = Instantiate (door0, p, Quaternion.LookRotation (-transform.forward)) as GameObject;

		theMap[x, y].isPainted = true;
		for(int xx = x-1; xx < x+2; xx++){
			for(int yy = y-1; yy < y+1; yy++){
				theMap [xx, yy].isDone = true;
			}
		}
	}

	/// <summary>
	/// Builds a 3x3 block of solid cells with an open centre and one opening chosen by codeNumber:
	/// 0 at row y, 1 at row y + 2, 2 at column x, 3 at column x + 2. The whole block is marked
	/// painted and done.
	/// </summary>
	void Pattern_Room (int x, int y, byte codeNumber)
	{
		theMap [x, y].isVoid = false;
		theMap [x+1, y].isVoid = false;
		theMap [x+2, y].isVoid = false;

		theMap [x, y+1].isVoid = false;
		theMap [x+1, y+1].isVoid = true;
		theMap [x+2, y+1].isVoid = false;

		theMap [x, y+2].isVoid = false;
		theMap [x+1, y+2].isVoid = false;
		theMap [x+2, y+2].isVoid = false;

		switch (codeNumber) {
		case 0:
			theMap [x+1, y].isVoid = true;
			Instantiate (room0, XYPosition (x + 1, y + 1), Quaternion.LookRotation (transform.forward));
			break;
		case 1:
			theMap [x+1, y+2].isVoid = true;
			Instantiate (room0, XYPosition (x + 1, y + 1), Quaternion.LookRotation (-transform.forward));
			break;
		case 2:
			theMap [x, y+1].isVoid = true;
			Instantiate (room0, XYPosition (x + 1, y + 1), Quaternion.LookRotation (-transform.right));
			break;
		case 3:
			theMap [x+2, y+1].isVoid = true;
			Instantiate (room0, XYPosition (x + 1, y + 1), Quaternion.LookRotation (transform.right));
			break;
		}

		for (int i = x; i < x + 3; i++) {
			for (int ii = y; ii < y + 3; ii++) {
				theMap [i, ii].isPainted = true;
				theMap [i, ii].isDone = true;
			}
		}


	}

	/// <summary>
	/// True when no cell in the rectangle is done. The caller must keep the rectangle inside the
	/// grid.
	/// </summary>
	bool IsVacantSpace(int x, int y, int xSize, int ySize){
		for(int i = x; i < x + xSize; i++){
			for(int ii = y; ii < y + ySize; ii++){
			if(theMap[i, ii].isDone)return false;
			}
		}
		return true;
	}

	/// <summary>
	/// True only when every cell in the rectangle is solid.
	/// </summary>
	bool IsBlackSpace(int x, int y, int xSize, int ySize){
		for(int i = x; i < x + xSize; i++){
			for(int ii = y; ii < y + ySize; ii++){
			if(theMap[i, ii].isVoid)return false;
			}
		}
		return true;
	}

	Vector3 XYPosition(int x, int y){
		// Cells are 4 units apart, and +y cells go toward local -z. Cell (3, 2) maps to local (12,
		// 0, -8).
		return transform.TransformPoint(new Vector3 (x*4, 0, y*-4));
	}
		
	public Vector3 RandomPositionA(bool isPaint, Transform[] others, float distance, float maxOffsetRange){
		// Tries up to mapSize² × 4 random interior cells and takes the first unpainted floor cell
		// that is at least distance from every transform in others. When isPaint is set, it marks
		// that cell so later calls skip it. If every try fails, it logs and returns Vector3.zero.
		for (int i = 0; i < mapSize*mapSize*4; i++) {
			int rX = Random.Range (1, mapSize - 1);
			int rY = Random.Range (1, mapSize - 1);
			if (theMap[rX, rY].isPainted) {
				continue;
			}
			if (theMap [rX, rY].isVoid) {
				Vector3 p = XYPosition (rX, rY);
				p.y = 0;
				bool b = true;
				for (int ii = 0; ii < others.Length; ii++) {
					if (Vector3.Distance (p, others [ii].position) < distance) {
						b = false;
						break;
					}
				}
				if (b) {
					if(isPaint){
						theMap [rX, rY].isPainted = true;
						
					}
					return p;
				}
			}
		}
		Debug.Log ("error");
		return Vector3.zero;
	}

	public Vector3 RandomPositionB(Transform[] others, float[] distances){
		// Gathers all interior floor cells that are at least distances[i] from others[i], then
		// picks one uniformly. distances must be at least as long as others. Unlike
		// RandomPositionA, painted cells count.
		Vector3[] ary = new Vector3[(mapSize-2) * (mapSize-2)];
		int j = 0;
		for (int x = 1; x < mapSize-1; x++) {
			for (int y = 1; y < mapSize-1; y++) {
				if (theMap [x, y].isVoid) {
					Vector3 p = XYPosition (x, y);
					bool b = true;
					for (int ii = 0; ii < others.Length; ii++) {
						if (Vector3.Distance (p, others [ii].position) < distances[ii]) {
							b = false;
							break;
						}
					}
					if (b) {
						ary [j] = p;
						j++;
					}				
				}
			}
		}

		if (j == 0) {
			Debug.Log ("error");
			return Vector3.zero;
		}

		int r = Random.Range (0, j);
		return ary [r];
	}

	public Vector3 RandomPositionC(Vector3 center, float minDistance, float maxDistance){
		// Keeps only floor cells whose distance from center lies strictly between the two limits.
		Vector3[] ary = new Vector3[(mapSize-2) * (mapSize-2)];
		int j = 0;
		for (int x = 1; x < mapSize-1; x++) {
			for (int y = 1; y < mapSize-1; y++) {
				if (theMap [x, y].isVoid) {
					Vector3 p = XYPosition (x, y);
					float f = Vector3.Distance (p, center);
					if (f > minDistance && f < maxDistance) {
						ary [j] = p;
						j++;
					}				
				}
			}
		}
		
		if (j == 0) {
			Debug.Log ("error");
			return Vector3.zero;
		}
		
		int r = Random.Range (0, j);
		return ary [r];
	}

	/// <summary>
	/// Scans rows from y = 1 upward, or from mapSize - 2 downward, and each row left-to-right or
	/// right-to-left. It returns the first floor cell found, or Vector3.zero if there is none.
	/// </summary>
	public Vector3 EdgePosition(bool xIsUp, bool yIsUp){
		Vector3 a = Vector3.zero;
		if (yIsUp) {
			for (int y = 1; y < mapSize-1; y++) {
				if (xIsUp) {
					for (int x = 1; x < mapSize-1; x++) {
						if (theMap [x, y].isVoid) {
							a = XYPosition (x, y);
						}
						if (a != Vector3.zero) {
							break;
						}
					}
				} else {
					for (int x = mapSize-2; x > 0; x--) {
						if (theMap [x, y].isVoid) {
							a = XYPosition (x, y);
						}
						if (a != Vector3.zero) {
							break;
						}
					}
				}
				if (a != Vector3.zero) {
					break;
				}
			}
		} else {
			for (int y = mapSize-2; y > 0; y--) {
				if(xIsUp){
					for (int x = 1; x < mapSize-1; x++) {
						if (theMap [x, y].isVoid) {
							a = XYPosition (x, y);
						}
						if (a != Vector3.zero) {
							break;
						}
					}
				}else{
					for (int x = mapSize-2; x > 0; x--) {
						if (theMap [x, y].isVoid) {
							a = XYPosition (x, y);
						}
						if (a != Vector3.zero) {
							break;
						}
					}
				}
				if (a != Vector3.zero) {
					break;
				}
			}
		}
		return a;
	}



	/// <summary>
	/// Clears the statics so they do not keep pointing at this stage after it is destroyed.
	/// </summary>
	void OnDestroy(){
		oneThis = null;
		exitDoor = null;
	}

	public int GetStageLevel(){
		return stageLevel;
	}
}
