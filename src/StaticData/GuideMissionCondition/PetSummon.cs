/*
 * Counts pet summons of one SummonsType toward Max, adding summonCount to the caller's counter for
 * each matching summon event.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StaticData.GuideMissionCondition
{
    [Serializable]
    public class PetSummon : Base
    {
        public PetSummonsController.SummonsType Type;
        public override bool IsDone(ref int current, PetSummonsController.SummonsType type, int summonCount)
        {
            var previous = current;
            // Summons of any other type leave the counter unchanged, but the method still reports
            // whether Max has already been reached.
            if (type == Type)
            {
                current += summonCount;
                // Posts a progress message only if the count was below Max before the event and
                // summonCount is positive.
                if (previous < Max && summonCount>0)
                {
                    SystemManager.Instance.AddSystemMessage(LocalizePrefix(current));
                    SystemManager.Instance.StartCoroutine(SystemManager.Instance.ShowSystemMessage());
                }
            }
            return current >= Max;
        }
        public override string Localize(int current)
        {
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.Pet.Summon"), Max, current, Locale.Locale.Localize("UI.Pet.Summons." + Type));
        }
    }
}
