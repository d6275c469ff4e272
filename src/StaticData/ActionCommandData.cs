using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    /// <summary>
    /// 액션 리스트 하나(Id = ActionListId)의 액션별 입력 명령 연결. 액션 Id 로 찾습니다.
    /// </summary>
    [Serializable]
    [XmlType("ActionCommandData")]
    public class ActionCommandData : IStaticData
    {
        [XmlElement("ActionCommand")]
        public List<ActionCommand> actionCommandList;

        [XmlIgnore]
        public Dictionary<string, ActionCommand> actionCommandDic = new Dictionary<string, ActionCommand>();

        /// <summary>
        /// 명령이 없는 액션이면 null.
        /// </summary>
        public ActionCommand this[string actionId]
        {
            get
            {
                ActionCommand command;
                if (actionId == null || !actionCommandDic.TryGetValue(actionId, out command))
                {
                    return null;
                }
                return command;
            }
        }

        public override void Postprocess()
        {
            // 같은 액션 Id 가 두 번 나오면 예외.
            actionCommandDic = new Dictionary<string, ActionCommand>();
            if (actionCommandList == null)
            {
                return;
            }
            foreach (ActionCommand command in actionCommandList)
            {
                actionCommandDic.Add(command.actionCommandId, command);
            }
        }
    }
}
