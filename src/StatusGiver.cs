/*
 * Prebuilds a Restore state for HP, MP or HPMP with the given delta and rate flag. Give then adds
 * that list under the action id to the current player's state controller. Other status types leave
 * the list empty, so Give does nothing.
 */
using System.Collections.Generic;

public class StatusGiver {
  readonly ObjectBase.StatusType statusType;
  readonly bool rate;
  readonly float delta;
  readonly List<StaticData.StateBase> stateList;

  /// <summary> 预置state </summary>
  public StatusGiver(ObjectBase.StatusType _statusType, bool _rate, float _delta) {
    statusType = _statusType;
    rate = _rate;
    delta = _delta;
    stateList = new List<StaticData.StateBase>();

    if (_statusType == ObjectBase.StatusType.HP || _statusType == ObjectBase.StatusType.MP || _statusType == ObjectBase.StatusType.HPMP) {
      var restore = new StaticData.Restore();
      restore.Delta = delta;
      restore.Rate = rate;
      restore.Type = statusType;
      stateList.Add(restore);
    }
  }

  /// <summary> 产生对应的state </summary>
  public void Give(string actionId) {
    if (stateList == null || stateList.Count == 0) {
      return;
    }

    // The same list instance is passed on every Give call.
    SingletonMonoBehaviour<PlayerManager>.Instance.Player.stateController.AddState(MessageData.Data("Id", actionId, "stateList", stateList));
  }
}
