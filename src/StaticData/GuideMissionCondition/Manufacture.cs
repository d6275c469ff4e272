/*
 * Counts crafting events toward Max. The quality and part kind are worked out from text inside the
 * manufacture id and compared with the configured QualityType and Parts. Each matching event adds
 * exactly one to the caller's counter and may post a progress system message.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StaticData.GuideMissionCondition
{
    [Serializable]
    public class Manufacture : Base
    {
        public GambleBoxController.QualityType QualityType;
        public ManufactureRequiredItemInfo.Parts Parts;
        public override bool IsDone(ref int current, string manufactureId)
        {
            var previous = current;
            var quality = GambleBoxController.QualityType.None;
            // Suffixes are tried in the order _Low, _High, _Special, _Hero, and the first found
            // wins. An id with none of them keeps quality None.
            if (manufactureId.Contains("_Low"))
            {
                quality = GambleBoxController.QualityType.Low;
            }
            else if (manufactureId.Contains("_High"))
            {
                quality = GambleBoxController.QualityType.High;
            }
            else if (manufactureId.Contains("_Special"))
            {
                quality = GambleBoxController.QualityType.Special;
            }
            else if (manufactureId.Contains("_Hero"))
            {
                quality = GambleBoxController.QualityType.Hero;
            }
            // Starts as weapon, so an id that matches none of the part words below is treated as a
            // weapon.
            var parts = ManufactureRequiredItemInfo.Parts.weapon;
            if (manufactureId.Contains("Weapon"))
            {
                parts = ManufactureRequiredItemInfo.Parts.weapon;
            }
            else if (manufactureId.Contains("Head") ||
                     manufactureId.Contains("Upper") ||
                     manufactureId.Contains("Lower") ||
                     manufactureId.Contains("Glove") ||
                     manufactureId.Contains("Shoe"))
            {
                parts = ManufactureRequiredItemInfo.Parts.armor;
            }
            else if (manufactureId.Contains("Earing") ||
                     manufactureId.Contains("Necklace") ||
                     manufactureId.Contains("Ring"))
            {
                parts = ManufactureRequiredItemInfo.Parts.accessory;
            }
            // Quality is compared by enum order, so any quality ordered at or above QualityType
            // counts; the part kind must match exactly.
            if (quality >= QualityType && parts == Parts)
            {
                current += 1;
                // No count check is needed, since each call adds exactly one. A message appears
                // only while the count was still under Max.
                if (previous < Max)
                {
                    SystemManager.Instance.AddSystemMessage(LocalizePrefix(current));
                    SystemManager.Instance.StartCoroutine(SystemManager.Instance.ShowSystemMessage());
                }
            }
            return current >= Max;
        }
        public override string Localize(int current)
        {
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.Manufacture.Open"),
                Max, current,
                Locale.Locale.Localize("UI.Manufacture.GradeBox." + QualityType + ".Title"),
                Locale.Locale.Localize("UI.GambleBox.Manufacture." + Parts + ".Title"));
        }
    }
}
