/*
 * Base for quest completion conditions. The constructor validates the condition data, records the
 * quest's stage, difficulty and id, then calls the subclass Init, which restores progress and
 * assigns the event delegate that condition handles. Each public event method invokes its delegate
 * when set and otherwise returns false, so a condition ignores events it did not register for.
 * Subclasses supply the satisfaction test, the display data and the string list used to save and
 * restore progress.
 */
using System;
using System.Collections.Generic;
using StaticData;
using StaticData.Quest.Condition;

namespace Stage.Quest
{
    public abstract class ICondition
    {
        /// <summary>
        /// Each is set by a subclass Init; an unset one makes the matching event method return
        /// false.
        /// </summary>
        protected ICondition.ObjectDestroyedDelegate onObjectDestroyed;
        protected ICondition.ItemAcquiredDelegate onItemAcquired;
        protected ICondition.ChangedComboDelegate onChangedCombo;
        protected ICondition.StageClearedDelegate onStageCleared;
        protected ICondition.GambleOrMakingDoneDelegate onGambleOrMakingDone;
        protected ICondition.WinOfArenaDelegate onWinOfArena;
        protected ICondition.TimeAttackDelegate onTimeAttack;
        protected ICondition.EnchantDelegate onEnchant;
        public readonly Base ConditionBase;

        /// <summary>
        /// These keep their defaults when the quest has no stage id or the parameter check fails.
        /// </summary>
        protected string stageId = string.Empty;
        protected string stageName = string.Empty;
        protected StageData.StageDifficultyType difficulty = StageData.StageDifficultyType.NULL;
		protected string questId = string.Empty;

        public ICondition(Base conditionBase, QuestData questData)
        {
            ConditionBase = conditionBase;
            // ParameterCheck and Init are virtual calls made from this constructor, so they run
            // before the subclass constructor body; a failed check returns here, leaving questId
            // empty and the delegates unset.
            if (!this.ParameterCheck(conditionBase))
                return;

            this.stageId = questData.CommonCondition.CompletableStageId;
            if (!string.IsNullOrEmpty(this.stageId))
            {
                // A non-empty stage id must exist in the static stage table, since its name is
                // read here.
                this.stageName = (string)SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[this.stageId].Name;
                this.difficulty = questData.CommonCondition.CompletableMinimumDifficulty;
            }

			// Set before Init, because Init implementations use questId to restore saved progress.
			this.questId = questData.Id;

            this.Init();
        }

        public abstract bool IsSatisfied();
		public abstract UIStruct.IObject GetDisplayInfo(StaticData.QuestState _state);

        protected abstract bool ParameterCheck(Base conditionBase);
        protected abstract void Init();

		protected abstract List<string> GetValues();

		protected abstract void SetValues(List<string> values);

        public bool ObjectDestroyed(params object[] param)
        {
            if(this.onObjectDestroyed != null)
                return this.onObjectDestroyed(param);

            return false;
        }

        public bool ItemAcquired(params object[] param)
        {
            if (this.onItemAcquired != null)
                return this.onItemAcquired(param);

            return false;
        }

        public bool ChangeCombo(params object[] param)
        {
            if (this.onChangedCombo != null)
                return this.onChangedCombo(param);

            return false;
        }

        public bool StageClear(params object[] param)
        {
            if (this.onStageCleared != null)
                return this.onStageCleared(param);

            return false;
        }

        public bool GambleOrMaking(params object[] param)
        {
            if (this.onGambleOrMakingDone != null)
                return this.onGambleOrMakingDone(param);

            return false;
        }

        public bool WinOfArena(params object[] param)
        {
            if (this.onWinOfArena != null)
                return this.onWinOfArena(param);

            return false;
        }

        public bool TimeAttack(params object[] param)
        {
            if (this.onTimeAttack != null)
                return this.onTimeAttack(param);

            return false;
        }

        public bool Enchant(params object[] param)
        {
            if (this.onEnchant != null)
                return this.onEnchant(param);

            return false;
        }

        /// <summary>
        /// Parameters of a handler that gets only the event itself (a won arena match); conditions
        /// with other parameters declare their own ParameterIndex.
        /// </summary>
        protected enum ParameterIndex
        {
            Result = 0
        }

        /// <summary>
        /// Counts the members of an enum, so a handler can compare its argument length with its
        /// ParameterIndex; e.g. a two-member enum gives 2.
        /// </summary>
        protected int GetDesiredParameterSize<T>()
        {
            return Enum.GetValues(typeof (T)).Length;
        }

        /// <summary>
        /// Every event delegate shares this signature: loose boxed arguments in, and whether the
        /// condition counted the event out.
        /// </summary>
        public delegate bool ChangedComboDelegate(params object[] param);

        public delegate bool EnchantDelegate(params object[] param);

        public delegate bool GambleOrMakingDoneDelegate(params object[] param);

        public delegate bool ItemAcquiredDelegate(params object[] param);

        public delegate bool ObjectDestroyedDelegate(params object[] param);

        public delegate bool StageClearedDelegate(params object[] param);

        public delegate bool TimeAttackDelegate(params object[] param);

        public delegate bool WinOfArenaDelegate(params object[] param);
    }
}
