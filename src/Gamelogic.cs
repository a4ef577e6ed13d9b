/*
 * Holds the scene-wide game state: the active camera, the player and camera start positions, and
 * the current GameMode. A static Instance is set in Awake, and the static helpers read the mode
 * through it. Update and LateUpdate forward each frame to the mode once initGameMode has created
 * it. startGameMode needs initGameMode to have run first; otherwise it does nothing.
 */
using UnityEngine;
public class Gamelogic : MonoBehaviour
{
	public static Gamelogic Instance;
	public Transform gameWorld;
	public Camera mainCamera;
	public Camera[] gameCameras;
	[HideInInspector] public Camera actGameCamera;

	public Vector3 MainCamStartPos
	{
		get
		{
			return mainCamStartPos;
		}
	}
	/// <summary>
	/// Player spawn point; Awake and resetGameCamera use its x and z to compute camOffSetZ.
	/// </summary>
	public static readonly Vector3 ePlayerStartPos = new Vector3(9.5f, .01f, 9.5f);
	static readonly Vector3 camStartPos = new Vector3(10f, 12, 5f);
	static readonly Vector3 camStartRot = new Vector3(73f, -5f, -1.5f);
	const float eCamFov = 75f;
	Vector3 mainCamStartPos;
	[HideInInspector] public GameMode gameMode;
	/// <summary>
	/// Horizontal offset from the camera to the player start: (9.5 - 10, 9.5 - 5) = (-0.5, 4.5)
	/// with the start values above.
	/// </summary>
	[HideInInspector] public Vector2 camOffSetZ = new Vector2(0, 0);
	/// <summary>
	/// Index into gameCameras of the camera chosen last; -1 means the main camera is in use.
	/// </summary>
	int lastSelectedCamera = -1;

	void Awake()
	{
		// Only the older Gamelogic component is destroyed, not its GameObject, so the newest
		// instance becomes the singleton.
		if (Instance!= null)
			DestroyImmediate(Instance);
		
		Instance = this;

		actGameCamera = mainCamera;
		actGameCamera.transform.position = camStartPos;
		actGameCamera.transform.eulerAngles = camStartRot;


		camOffSetZ = new Vector2(ePlayerStartPos.x - mainCamera.transform.position.x,
		                                      ePlayerStartPos.z - mainCamera.transform.position.z);
	}

	// Use this for initialization
	void Start() {

		Debug.Log("Start");

	}
	
	// Update is called once per frame
	void Update()
	{
		if (gameMode != null)
			gameMode.update();
	}

	void LateUpdate()
	{
		if (gameMode != null)
			gameMode.LateUpdate();
	}

	public void resetGameCamera()
	{
		// Only the position is reset, not the rotation, and the offset is computed again from the
		// new position.
		actGameCamera.transform.position = camStartPos;

		camOffSetZ = new Vector2(ePlayerStartPos.x - actGameCamera.transform.position.x,
		                                      ePlayerStartPos.z - actGameCamera.transform.position.z);
	}

	/// <summary>
	/// Below graphics quality 3 the extra cameras are never used. In that case only idx -2 does
	/// anything: it switches back to the main camera. At higher quality, idx indexes gameCameras,
	/// and selecting the camera already active does nothing.
	/// </summary>
	public void setActGameCamera(int idx = -1)
	{
		if (User.Instance.GraphicsQuality < 3)
		{
			if (idx == -2)
			{
				actGameCamera.gameObject.SetActive(false);
				mainCamera.gameObject.SetActive(true);
				actGameCamera = mainCamera;
				lastSelectedCamera = -1;
			}
			return;
		}

		if (idx == lastSelectedCamera) return;
		actGameCamera.gameObject.SetActive(false);
		actGameCamera = gameCameras[idx];
		actGameCamera.transform.position = camStartPos;
		actGameCamera.transform.eulerAngles = camStartRot;

		actGameCamera.gameObject.SetActive(true);
		lastSelectedCamera = idx;
	}
	
	public Vector3 CameraPos
	{
		get
		{
			return this.actGameCamera.gameObject.transform.position;
		}
		
		set
		{
			this.actGameCamera.gameObject.transform.position = value;
		}
	}

	public void init()
	{
		this.initGameMode();
	}

	public void initGameMode()
	{
		this.gameMode = new GameMode();
		this.gameMode.init();
	}

	public void startGameMode() {

		if (this.gameMode != null) {
			// The mode's ID and base move timestamp must be set before start() is called on it.
			this.gameMode.ID = eGameModes.Normal;
			this.gameMode.MoveBasicTimeStamp =GameBalance.eBasicMoveTimeStamp;
			this.gameMode.start();
		}

	}

	/// <summary>
	/// Returns null when no Gamelogic exists or no mode has been created, so callers must check the
	/// result.
	/// </summary>
	public static GameMode GM()
	{
		return Instance != null ? Instance.gameMode : null;
	}

	/// <summary>
	/// Each state check answers false when there is no game mode.
	/// </summary>
	public static bool isIngameState()
	{
		return GM() != null ? GM().isIngame() : false;
	}

	public static bool isEndGameState()
	{
		return GM() != null ? GM().isEndgame() : false;
	}

	public static bool isPrepareState()
	{
		return GM() != null ? GM().isPrepareGame() : false;
	}
	
	/// <summary>
	/// The snake choice is stored on the user before the restart, presumably so the restarted mode
	/// can read it.
	/// </summary>
	public static void restartWithSnake(int idx)
	{
		User.Instance.LastSelectedSnake = idx;
		Gamelogic.Instance.gameMode.restart(true,-1);
	}
}
