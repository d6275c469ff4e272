/*
 * Turns a quick horizontal mouse or touch swipe into a one-step move of whichever stage or tower
 * list is open. Update notes where the press started and resets a timer on button down. On release
 * it fires a move if the drag took under half a second and covered more than 100 pixels sideways.
 * Swipes are ignored while the mail, daily quest or awakening screens are open.
 */
using UnityEngine;

public class StageListFlickingController : MonoBehaviour
{
	private Vector2 pressPos;

	private bool isPress;

	private Vector2 mouseDownFirstPos = Vector2.zero;

	private float lastTime;

	private void Start()
	{
	}

	private void Update()
	{
		// While one of these shortcut screens is open, presses are still recorded but no move
		// fires, and the timer is not advanced.
		if (SingletonMonoBehaviour<ShortCutController>.IsInit && (SingletonMonoBehaviour<ShortCutController>.Instance.isMailOpen || SingletonMonoBehaviour<ShortCutController>.Instance.isDailyQuestOpen || SingletonMonoBehaviour<ShortCutController>.Instance.isAwakenOpen))
		{
			if (Input.GetMouseButtonDown(0))
			{
				lastTime = 0f;
				mouseDownFirstPos = Input.mousePosition;
			}
			return;
		}
		if (Input.GetMouseButtonDown(0))
		{
			lastTime = 0f;
			mouseDownFirstPos = Input.mousePosition;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			// Start minus end, so a drag to the right gives a negative x.
			Vector2 vector = mouseDownFirstPos - new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			// For example, a press at x=500 released at x=700 within 0.3 s gives x=-200, which
			// passes both tests.
			if (lastTime < 0.5f && Mathf.Abs(vector.x) > 100f)
			{
				// Since the distance test already needs more than 100, this branch means a
				// rightward drag and moves the list by -1; a leftward drag moves it by +1.
				if (vector.x < 1f)
				{
					// Only the first manager found ready in this order gets the move.
					if (SingletonMonoBehaviour<UISelectStageModeManager>.IsInit)
					{
						SingletonMonoBehaviour<UISelectStageModeManager>.Instance.OnMoveStageList(-1);
					}
					else if (SingletonMonoBehaviour<UIExpeditionManager>.IsInit)
					{
						SingletonMonoBehaviour<UIExpeditionManager>.Instance.OnMoveStageList(-1);
					}
					else if (SingletonMonoBehaviour<UIGuildTowerManager>.IsInit)
					{
						SingletonMonoBehaviour<UIGuildTowerManager>.Instance.OnMoveTowerList(-1);
					}
				}
				else if (SingletonMonoBehaviour<UISelectStageModeManager>.IsInit)
				{
					SingletonMonoBehaviour<UISelectStageModeManager>.Instance.OnMoveStageList(1);
				}
				else if (SingletonMonoBehaviour<UIExpeditionManager>.IsInit)
				{
					SingletonMonoBehaviour<UIExpeditionManager>.Instance.OnMoveStageList(1);
				}
				else if (SingletonMonoBehaviour<UIGuildTowerManager>.IsInit)
				{
					SingletonMonoBehaviour<UIGuildTowerManager>.Instance.OnMoveTowerList(1);
				}
			}
		}
		// Runs each frame outside the blocked case, so lastTime is the time since the last press.
		lastTime += Time.deltaTime;
	}

	private void OnPress(bool isPressed)
	{
	}
}
