/*
 * Resolves an action id to ActionData by looking in the given action dictionary first and then in
 * the shared COMMON list. It attaches the caller's state list to the Clone() result and returns
 * it, or returns null if either input is null or the id is found in neither list.
 */
using StaticData;

public static class ActionFactory {
    public const string CommonActionListId = "COMMON";

    //// ActionListInfo에서 가져와 ActionData로 변환하는 것까지 해줌.
    public static ActionData Get(Action actionDic, ActionAndStates actionAndStates) {
        if (actionDic == null || actionAndStates == null) {
            return null;
        }

        ActionData res = null;
        if (actionDic.Contains(actionAndStates.actionId)) {
            res = actionDic[actionAndStates.actionId].Clone();
        } else if (SingletonMonoBehaviour<StaticDataManager>.Instance.Action[CommonActionListId].Contains(actionAndStates.actionId)) {
            res = SingletonMonoBehaviour<StaticDataManager>.Instance.Action[CommonActionListId][actionAndStates.actionId].Clone();
        }

        if (res != null) {
            res.StateList = actionAndStates.stateList;
        }

        return res;
    }
}
