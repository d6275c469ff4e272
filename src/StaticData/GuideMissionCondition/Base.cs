/*
 * Sets the common shape of a guide-mission condition: a target Max, a ClassType, a family of
 * IsDone overloads and localized progress text. Every overload here returns false, so a subclass
 * overrides only the one for the event or state it tracks. The XmlInclude list lets XmlSerializer
 * read each listed subclass wherever Base is declared. Callers pass the progress counter by ref;
 * event-driven subclasses add to it, state-driven ones overwrite it.
 */
using System;
using System.Xml.Serialization;
using System.Text;
using UnityEngine;
using KritikaMobile.Network.Model;
using Object = UnityEngine.Object;

namespace StaticData.GuideMissionCondition
{
    [Serializable]
    [XmlInclude(typeof(PetEquip))]
    [XmlInclude(typeof(PetEquipSpecified))]
    [XmlInclude(typeof(AwakenSkillLevelup))]
    [XmlInclude(typeof(GambleBox))]
    [XmlInclude(typeof(OpalEquip))]
    [XmlInclude(typeof(InventoryEquip))]
    [XmlInclude(typeof(CharacterStatus))]
    [XmlInclude(typeof(CharacterPower))]
    [XmlInclude(typeof(CharacterAwaken))]
    [XmlInclude(typeof(CharacterLevelup))]
    [XmlInclude(typeof(InventoryEquipStatus))]
    [XmlInclude(typeof(SocketEquip))]
    [XmlInclude(typeof(InventoryEquipPart))]
    [XmlInclude(typeof(Arena))]
    [XmlInclude(typeof(WorldRaid))]
    [XmlInclude(typeof(Manufacture))]
    [XmlInclude(typeof(TowerTrialClear))]
    [XmlInclude(typeof(MonsterWaveClear))]
    [XmlInclude(typeof(StageClear))]
    [XmlInclude(typeof(MeteorEquip))]
    [XmlInclude(typeof(SkillLevelup))]
    [XmlInclude(typeof(PetSummon))]
    public class Base
    {
        public int Max;
        public ClassData.ClassType ClassType = ClassData.ClassType.None;
        /// <summary>
        /// Created on first use by LocalizePrefix and reset by it after each message.
        /// </summary>
        protected StringBuilder sb;
        public virtual bool IsDone(ref int current)
        {
            return false;
        }
        public virtual bool IsDone(ref int current, PetSummonsController.SummonsType type, int summonCount)
        {
            return false;
        }
        public virtual bool IsDone(ref int current, string stageId, StageData.StageDifficultyType difficulty, int clearCount)
        {
            return false;
        }
        public virtual bool IsDone(ref int current, string monsterWaveId, int killCount, int clearCount)
        {
            return false;
        }
        public virtual bool IsDone(ref int current, int floorLevel)
        {
            return false;
        }
        public virtual bool IsDone(ref int current, string boxKeyId, int openCount)
        {
            return false;
        }
        public virtual bool IsDone(ref int current, string manufactureId)
        {
            return false;
        }
        public virtual string Localize(int current)
        {
            return string.Empty;
        }
        /// <summary>
        /// Returns the prefix text followed by the subclass's Localize output. The count is first
        /// clamped to Max, so Max 5 with current 7 shows 5. The clamp changes only this local copy,
        /// not the caller's counter.
        /// </summary>
        public string LocalizePrefix(int current)
        {
            if (sb == null)
            {
                sb = new StringBuilder(Locale.Locale.Localize("UI.GuideMission.ConditionPrefix"));
            }
            current = current > Max ? Max : current;
            sb.Append(Localize(current));
            string text = sb.ToString();
            // Starts a fresh builder holding only the prefix, so the next message does not append
            // onto this one.
            sb = new StringBuilder(Locale.Locale.Localize("UI.GuideMission.ConditionPrefix"));
            return text;
        }
    }
}
