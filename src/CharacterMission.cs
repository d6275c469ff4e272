/*
 * Shows a class type's localized unlock mission and cash cost on two NGUI labels, reading the
 * mission from static data; each label is updated only when assigned.
 */
using UnityEngine;
using StaticData;
using Locale;

public class CharacterMission : MonoBehaviour
{
    public UILabel labelMission;
    public UILabel labelCost;

    public void OnSetClassType(ClassData.ClassType _classType)
    {
        ClassOpenMissionData.Mission mission = SingletonMonoBehaviour<StaticDataManager>.Instance.classOpenMission.Get(_classType);
        if (labelMission)
        {
            string missionStr = string.Empty;

            // A zero unlock cost replaces the mission text with the limited-free message.
            if (mission.OpenCash == 0)
            {
                missionStr = Locale.Locale.Localize("UI.Hall.CharacterMission.Misson.LimitedFree");
            }
            else
            {
                // The localization key is built from the mission type's enum name, so each type
                // needs a matching key.
                switch (mission.MissionType)
                {
                // This type fills two placeholders, so its ValueList needs at least two entries;
                // other types use one.
                case ClassOpenMissionData.ClassOpenMissionType.NumOfCharacterLevel:
                    missionStr = string.Format(Locale.Locale.Localize("UI.Hall.CharacterMission.Misson." + mission.MissionType.ToString()), mission.ValueList[0], mission.ValueList[1]);
                    break;
                default:
                    missionStr = string.Format(Locale.Locale.Localize("UI.Hall.CharacterMission.Misson." + mission.MissionType.ToString()), mission.ValueList[0]);
                    break;
                }
            }

            // "[-]" is NGUI markup that restores the previous text color before the mission text.
            labelMission.text = Locale.Locale.Localize("UI.Hall.CharacterMission.Title") + "[-]" + missionStr;
        }


        if (labelCost)
        {
            labelCost.text = mission.OpenCash.ToString();
        }
    }
}
