/// <summary>
/// Road object kinds. The numeric value sets the kind (see RoadObject): dynamic obstacles 2-99,
/// static obstacles 102-149, fruit 205-207, eggs 209-211, death floor 302-399. Storage loads the
/// range _1x1_fence up to PORTAL_START_EXIT and _1x1_death_floor up to StartFL from the theme
/// folder, so frogs, gates, pickups, spawners and Unknown sit outside those ranges. No member is
/// 0: RoadGenerator's poolable list holds one default entry.
/// </summary>
public enum eRoadObjectType
{
	DObstacle_1x1 = 2,
	DObstacle_2x2 = 3,
	DObstacle_3x2 = 4,
	DObstacle_5x2 = 5,

	_1x1_fence = 102,
	_2x1_fence,
	_3x1_fence,
	PORTAL_START_EXIT,		// end marker of the static range

	Fruit_Apple = 205,
	Fruit_Pear = 206,
	Fruit_Orange = 207,

	EggInvincible = 209,
	EggTimer = 210,
	EggLife = 211,

	_1x1_death_floor = 302,
	StartFL = 303,

	FrogGreen = 450,
	FrogDesert,
	FrogAsia,
	FrogBallRoom,
	FrogBattleGround,

	Gate = 500,
	GateSwitch,
	SpikeTrap,
	Coin,
	ButterFly,

	FruitSpawner = 600,
	CoinSpawner,
	PowerupSpawner,

	Enemy = 700,
	DirectControlOn,
	DirectControlOff,

	Unknown = 999
}

/// <summary>
/// Obstacle prefab ids, as listed in GameBalance.OBSTACLES.
/// </summary>
public enum eObstacleType
{
	Unknown = -1,
	Obstacle_1x1 = 0,
	Obstacle_2x2 = 51,
	Obstacle_3x2 = 151,
	Obstacle_5x2 = 251
}

public enum eRoadTheme
{
	Forest,
	Desert,
	Asia,
	BallRoom,
	Unknown
}

public enum eRoadType
{
	Forest_1,
	Desert_1,
	Asia_1,
	BallRoom_1,
	Unknown_1
}

/// <summary>
/// Arenas; arena 0 is the default (User.lastSelectedArena starts at 0).
/// </summary>
public enum eRoadPatternType
{
	Invalid = -1,
	Arena_0 = 0,
	Arena_1,
	Arena_2,
	Arena_3,
	Arena_4,
	Arena_5,
	Arena_6,
	Arena_7
}

public enum eRoadPatternDiff
{
	Easy,
	Medium,
	Hard
}

/// <summary>
/// Snake ids; Storage.snakeElems row = id - 1.
/// </summary>
public enum eSnakeType
{
	Invalid = 0,
	GreenSnake = 1,
	BlueRacer,
	MilkSnake,
	Ratsnake,
	Python,
	CornSnake,
	Cobra,
	Train,
	CongaLine,
	Truck,
	Dragon,
	Metro,
	KingSnake,
	SaltMarsh,
	SnakeUnknown,
	Limousine,
	Garter,
	Sand_Boa,
	CoralSnake,
	Bunnies
}

public enum eSnakeCategory
{
	Common,
	Rare,
	Unique
}

/// <summary>
/// Indexes of GameBalance.Powerups.
/// </summary>
public enum ePowerup
{
	Invulnerablity = 0,
	SlowMotion = 1,
	ExtraLife = 2
}

public enum eGameState
{
	Invalid = -1,
	MainMenu,
	Ingame,
	SnakeSelection,
	SnakeGambling,
	Settings
}

public enum eGameModes
{
	Normal
}

/// <summary>
/// GameMode.setButton indexes.
/// </summary>
public enum eGameModeButtons
{
	Left = 0,
	Right = 1,
	Up = 2,
	Down = 3
}

public enum eGameOverCause
{
	CrashWithObstacle,
	CrashWithSnake,
	LeaveGameArea
}

/// <summary>
/// Skid mark kinds, in the order of SnakeElem.skidmark: straight, left turn, right turn.
/// </summary>
public enum eSkidMarkType
{
	Straight,
	TurnLeft,
	TurnRight
}

public enum eAiState
{
	Idle,
	Moving
}

/// <summary>
/// Layer numbers tested against GameObject.layer; the snake's head is on layer 10.
/// </summary>
public enum eLayerMask
{
	LM_Player = 10
}
