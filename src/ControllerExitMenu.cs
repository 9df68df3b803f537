/*
 * Slides the exit menu panel in and out horizontally with a four-state machine. CLOSE and OPEN are
 * resting states, and IS_OPEN and IS_CLOSE are the moves between them. Clicking the background
 * starts a move, and Update advances the move each frame until it snaps to the end position and
 * enters the matching resting state.
 */
using UnityEngine;

public class ControllerExitMenu : MonoBehaviour
{

	public int MIN_POSITION;
    public int MAX_HALF_POSITIN = 180;
	public int MAX_POSITION = 400;
	public enum enumExitMenu {OPEN, IS_OPEN, CLOSE, IS_CLOSE}
	private enumExitMenu stateMenu;
	public GameObject Background;

	// Use this for initialization
	void Start ()
	{
		Init();
	}

	void Init()
	{
		stateMenu = enumExitMenu.CLOSE;

		Vector3 pos = Background.transform.localPosition;
		pos.x = MIN_POSITION;
		Background.transform.localPosition = pos;

		UIEventListener.Get(Background).onClick = OnClickExitMenu;
	}

    public void SetHalfSize()
    {
        // Permanently changes the open target to the half position; nothing in this class restores
        // the full value.
        MAX_POSITION = MAX_HALF_POSITIN;
    }

	public void SetState(enumExitMenu state)
	{
		if (stateMenu != enumExitMenu.IS_CLOSE || stateMenu != enumExitMenu.IS_OPEN)
		{
			stateMenu = state;

		}

	}
	/// <summary>
	/// The CLOSE check runs first and sets IS_OPEN, so the OPEN check that follows cannot also fire
	/// on the same click.
	/// </summary>
	void OnClickExitMenu(GameObject go)
	{
		if (stateMenu == enumExitMenu.CLOSE)
		{
			stateMenu = enumExitMenu.IS_OPEN;
		}

		if (stateMenu == enumExitMenu.OPEN)
		{
			stateMenu = enumExitMenu.IS_CLOSE;
		}

	}

	// Update is called once per frame
	void Update ()
	{

		// The panel moves 600 units per second, so the x change each frame depends on the frame
		// time.
		float speed = 600f;
		if (stateMenu == enumExitMenu.IS_CLOSE)
		{
			Vector3 pos = Background.transform.localPosition;
			pos.x += Time.deltaTime*speed;
			if (pos.x >= MIN_POSITION)
			{
				pos.x = MIN_POSITION;
				stateMenu = enumExitMenu.CLOSE;
			}
			Background.transform.localPosition = pos;		

		}
		else if (stateMenu == enumExitMenu.IS_OPEN)
		{
			Vector3 pos = Background.transform.localPosition;
			pos.x -= Time.deltaTime*speed;
			if (pos.x <= MAX_POSITION)
			{
				pos.x = MAX_POSITION;
				stateMenu = enumExitMenu.OPEN;
			}
			Background.transform.localPosition = pos;		

		}

	}
}
