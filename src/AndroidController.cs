/*
 * Routes input from two big buttons to the menu, the game controller or its game UI, depending on
 * sceneType. The input arrives either as string messages from the Java side or as keyboard keys.
 * MessageFromJava and Update both feed the BigButton methods, which switch on sceneType; in GAME,
 * presses go to per-player handlers only in dual-player mode. CanTouch and Update form a cooldown:
 * a successful call switches off the touch input module, and Update switches it back on 0.5
 * seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidController : MonoBehaviour {
	public Text javaText, javaText2, javaText3;
	public SceneType	sceneType;
	public MainMenu		menu;
	public GameController	gameCtrl;
	public TypeOfObject typeOfObject;
	public UnityEngine.EventSystems.TouchInputModule touchInput;
	public bool thereAre2Buttons;
	public int nextObjectIndex = -1;

	/// <summary>
	/// canTouch and timerTouch hold the cooldown state; the timer is put back to 0.5 each time a
	/// cooldown ends.
	/// </summary>
	public bool canTouch = true;
	private float timerTouch = 0.5f;

	public enum  SceneType
	{
		MENU, GAME, SCORES, TOURNAMENT,
	}

	public enum TypeOfObject
	{
		CAR, ROAD, OBSTACLE, OBJECT,
	}

	// Use this for initialization
	void Awake ()
	{
		// Both references are found by name only when menu is unassigned, so a scene with menu set
		// but gameCtrl empty keeps gameCtrl null.
		if(!menu)
		{
			GameObject canvas = GameObject.Find("Canvas");
			if(canvas)
			{
				Transform trans = canvas.transform.FindChild("MainMenu");
				if(trans)
				{
					menu = trans.GetComponent<MainMenu>();
				}
			}

			GameObject gctrl = GameObject.Find("GameController");
			if(gctrl)
			{
				gameCtrl = gctrl.GetComponent<GameController>();
			}
		}
	}

	public void Start()
	{	// screenOrientation.Landscape = 3.
		Screen.orientation = ScreenOrientation.Landscape;
	}

	void Update()
	{
		// The countdown runs only after CanTouch has closed the gate; at zero it reactivates the
		// touch module and resets the timer for the next call.
		if(!canTouch)
		{
			timerTouch -= Time.deltaTime;
			if(timerTouch <= 0f)
			{
				touchInput.ActivateModule();
				canTouch = true;
				timerTouch = 0.5f;
			}
		}

		// J, K and L mirror button 1 press or release, click and long click, and disable the game
		// controller's touch input as a Java message does.
		if(Input.GetKeyDown(KeyCode.J))
		{
			if(gameCtrl)
			{
				gameCtrl.touchEnabled = false;
			}
			BigButton1Preshed(string.Empty);
		}
		else if(Input.GetKeyUp(KeyCode.J))
		{
			if(gameCtrl)
			{
				gameCtrl.touchEnabled = false;
			}
			BigButton1Up(string.Empty);
		}

		if(Input.GetKeyDown(KeyCode.K))
		{
			if(gameCtrl)
			{
				gameCtrl.touchEnabled = false;
			}
			BigButton1Click(string.Empty);
		}

		if(Input.GetKeyDown(KeyCode.L))
		{
			if(gameCtrl)
			{
				gameCtrl.touchEnabled = false;
			}
			BigButton1Longclick(string.Empty);
		}

		if(Input.GetKeyDown(KeyCode.Z))
		{
			BigButton1Preshed(string.Empty);
		}
		else if(Input.GetKeyDown(KeyCode.C))
		{
			if(!thereAre2Buttons)
			{
				if(menu)
				{
					menu.SetFillSound(false);
				}
			}
			thereAre2Buttons = true;
			BigButton2Preshed(string.Empty);
		}
	}

	public void MessageFromJava(string message)
	{
		if(gameCtrl)
		{
			gameCtrl.touchEnabled = false;
		}

		// Index 1 is '1' for button 1, any other character for button 2; index 2 is 's' click, 'l'
		// long click, 'd' press, anything else release, so "b2d" reaches BigButton2Preshed.
		if(message[0] == 'b')
		{
			if(message[1] == '1')
			{
				if(message[2] == 's')
				{
					BigButton1Click(message);
				}
				else if(message[2] == 'l')
				{
					BigButton1Longclick(message);
				}
				else if(message[2] == 'd')
				{
					BigButton1Preshed(message);
				}
				else
				{
					BigButton1Up(message);
				}
			}
			else
			{
				if(!thereAre2Buttons)
				{
					if(menu)
					{
						menu.SetFillSound(false);
					}
				}
				thereAre2Buttons = true;
				if(message[2] == 's')
				{
					BigButton2Click(message);
				}
				else if(message[2] == 'l')
				{
					BigButton2Longclick(message);
				}
				else if(message[2] == 'd')
				{
					BigButton2Preshed(message);
				}
				else
				{
					BigButton2Up(message);
				}
			}
		}
	}

	/// <summary>
	/// Returns true at most once per cooldown: the first call closes the gate and deactivates touch
	/// input until Update reopens it.
	/// </summary>
	public bool CanTouch()
	{
		if(!canTouch)
		{
			return false;
		}

		canTouch = false;
		touchInput.DeactivateModule();

		return true;
	}

	public void BigButton1Preshed(string message)
	{
		switch(sceneType)
		{
			case SceneType.MENU:
				menu.BigButton1Preshed();
			break;
			// Dual-player mode sends button 1 to player one; other modes use the shared handler
			// that BigButton2Preshed also calls.
			case SceneType.GAME:
				if(gameCtrl.parameters.gameModeSelected == Parameters.GameMode.DUAL_PLAYER)
				{
					gameCtrl.BigButtonP1Preshed();
				}
				else
				{
					gameCtrl.BigButton1Preshed();
				}
			break;
			case SceneType.SCORES: case SceneType.TOURNAMENT:
				gameCtrl.gameUI.BigButton1Preshed();
			break;
		}
	}

	public void BigButton1Up(string message)
	{}

	public void BigButton1Click(string message)
	{
		// Click and long click have no GAME case, so during a game only presses act.
		switch(sceneType)
		{
			case SceneType.MENU:
				javaText3.text = "ShortClick!";
				menu.BigButton1Click();
			break;
			case SceneType.SCORES: case SceneType.TOURNAMENT:
				gameCtrl.gameUI.BigButton1Click();
			break;
		}
	}

	public void BigButton1Longclick(string message)
	{
		switch(sceneType)
		{
			case SceneType.MENU:
				menu.BigButton1Longclick();
			break;
			case SceneType.SCORES: case SceneType.TOURNAMENT:
				gameCtrl.gameUI.BigButton1Longclick();
			break;
		}
	}

	public void BigButton2Preshed(string message)
	{
		switch(sceneType)
		{
			case SceneType.MENU:
				menu.BigButton2Preshed();
			break;
			case SceneType.GAME:
				if(gameCtrl.parameters.gameModeSelected == Parameters.GameMode.DUAL_PLAYER)
				{
					gameCtrl.BigButtonP2Preshed();
				}
				else
				{
					gameCtrl.BigButton1Preshed();
				}
			break;
			case SceneType.SCORES: case SceneType.TOURNAMENT:
				gameCtrl.gameUI.BigButton1Longclick();
			break;
		}
	}

	public void BigButton2Up(string message)
	{}

	public void BigButton2Click(string message)
	{}

	public void BigButton2Longclick(string message)
	{}
}
