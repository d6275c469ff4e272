/*
 * Sets a quest button's look from a QuestState: NONE disables the button and shows the lock, while
 * every other state enables it and shows the state icon, with sprite, colour and localised label
 * chosen per state.
 */
using UnityEngine;
using StaticData;
using Locale;
using Stage.Quest.UIStruct;

public class QuestButtonStateController : MonoBehaviour
{
    public UILabel labelState;
    public UISprite iconState;
    public UISprite iconLock;

    bool pressed;


    public void OnSetState(StaticData.QuestState _state)
	{

		gameObject.GetComponent<UIButton>().isEnabled = _state != StaticData.QuestState.NONE;
        iconLock.gameObject.SetActive(_state == StaticData.QuestState.NONE);
        iconState.gameObject.SetActive(_state != StaticData.QuestState.NONE);
		switch (_state)
		{
			case StaticData.QuestState.ACCEPTABLE:
				{
					iconState.spriteName = "bg_state_2";
					labelState.color = UIUtil.GetColor(255f, 216f, 0f);
					labelState.text = Locale.Locale.Localize("UI.Lobby.QuestAcceptable");
					break;
				}
			case StaticData.QuestState.ACCEPTED:
				{
					iconState.spriteName = "bg_state_1";
					labelState.color = UIUtil.GetColor(66f, 239f, 57f);
					labelState.text = Locale.Locale.Localize("UI.Lobby.QuestAccepted");
					break;
				}
			case StaticData.QuestState.COMPLETABLE:
				{
					iconState.spriteName = "bg_state_0";
					labelState.color = UIUtil.GetColor(254f, 239f, 60f);
					labelState.text = Locale.Locale.Localize("UI.Lobby.QuestCompletable");
					break;
				}
			case StaticData.QuestState.COMPLETED:
				{
					// COMPLETED hides the state icon again and leaves the label's text and colour
					// as they were.
					iconState.gameObject.SetActive(false);
					break;
				}
		}
	}
}
