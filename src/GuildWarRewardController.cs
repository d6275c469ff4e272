/*
 * Fills the guild war result panel: the win or lose banner, the boss damage, the winning points,
 * the GSP and the share of the opponent's max HP dealt. It also queues system messages for the GSP
 * or the overflow items, plus the winning points on a win. A touch pops the previous scene entry
 * and loads the guild tower scene.
 */
using UnityEngine;

using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using Lobby.Inventory;

public class GuildWarRewardController : MonoBehaviour
{
    public GameObject win;
    public GameObject lose;
    public UILabel labeBossDamage;
    public UILabel reducedPercent;
    public UILabel labelWinningPoint;
    public UILabel labelGsp;
    public ItemSlot rewardItemSlot;

    public void Init(bool _isClear, UIGuildWarInGameManager.ResultModel _resultModel)
    {
        gameObject.SetActive(true);

        win.SetActive(_isClear);
        lose.SetActive(!_isClear);

        // The damage label uses the raw value, and the clamp below affects only the percentage,
        // though it also writes back into the model passed in.
        labeBossDamage.text = _resultModel.BossDamage.ToString();
        labelWinningPoint.text = _resultModel.WinningPoint.ToString();
        labelGsp.text = _resultModel.Gsp.ToString();

        if (_resultModel.BossDamage > GuildWarManager.Instance.opponentModel.maxHp)
            _resultModel.BossDamage = GuildWarManager.Instance.opponentModel.maxHp;

        // For example, 2500 damage against 10000 max HP shows "25.00%", and the clamp caps the
        // figure at 100%.
        float percent = (float)_resultModel.BossDamage / (float)GuildWarManager.Instance.opponentModel.maxHp * 100f;

        reducedPercent.text = percent.ToString("0.00") + "%";

        SlotData slotData = new SlotData("GSP");
        rewardItemSlot.SetItemSlotInfo(slotData);
        // The stack count is set on the same SlotData object that is later queued as a system
        // message.
        slotData.StackCount = _resultModel.Gsp;

        // When the overflow list has items, the overflow message replaces the GSP reward message.
        if (_resultModel.OverFlowItemlist != null && _resultModel.OverFlowItemlist.Count > 0)
            UISystemMessage.UI_OnSetOverflowItemList("Root Panel", _resultModel.OverFlowItemlist);
        else
            SystemManager.Instance.AddSystemMessage(slotData);

        if (_isClear)
            SystemManager.Instance.AddSystemMessage(string.Format(Locale.Locale.Localize("UI.GuildWar.Stage.Message.WinningPoint"), _resultModel.WinningPoint));
        SystemManager.Instance.ShowSystemMessageForNoneMonoBehaviour();
    }

    private void OnTouchScreen(GameObject _go)
    {
        gameObject.SetActive(false);

        PlayerManager.Instance.ForcePopPrevSceneStack();
        SceneLoader.Load(StaticData.StaticdataConstants.SCENE_GUILDTOWER);
    }

    public void OnClosed()
    {
        SceneLoader.Load(StaticData.StaticdataConstants.SCENE_GUILDTOWER, StageManager.Instance.CurrentStageID);
    }
}
