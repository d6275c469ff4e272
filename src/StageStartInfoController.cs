/*
 * Fills the stage-start banner with a name and a difficulty line, then plays a short tween on a
 * decoration sprite. Start chooses the texts by stage type and leaves the sprite scaled to zero.
 * StartAnimation may rewrite the tower trial texts and then starts a coroutine that moves the
 * sprite while growing it and then shrinking it. The isFirst flag tells StartAnimation whether
 * Start has already run.
 */
using UnityEngine;


public class StageStartInfoController : MonoBehaviour
{
	public UILabel stageName;
	public UILabel difficulty;
	public UISprite deco;

	/// <summary>
	/// Stays true until Start finishes; StartAnimation only rewrites labels after that.
	/// </summary>
	private bool isFirst = true;

	private System.Text.StringBuilder builder = new System.Text.StringBuilder();

	private void Start()
	{
		string _id = SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID;

		// GUILD_WAR sets no name here, so the label keeps whatever text it already had.
		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.MONSTER_WAVE)
		{
			stageName.text = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.monsterWaveGroupInfo[_id].Name;
		}
		else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL)
		{
			stageName.text = Locale.Locale.Localize("UI.Challenge.TowerTrial");
			// Tower trial puts the floor in the difficulty label; StartAnimation later moves it
			// into the name.
			difficulty.text = string.Format(Locale.Locale.Localize("UI.TowerTrial.Reward.ResultFloor"), SingletonMonoBehaviour<UITowerTrialManager>.Instance.CurrentFloor.ToString());
		}
		else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.GUILD_TOWER)
		{
			StaticData.GuildTowerData towerData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.guildTowerData[SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID];
			// guildTowerFloor is 1-based here too, so it must be at least 1 for this index.
			StaticData.GuildTowerFloorData floorData = towerData.FloorList[SingletonMonoBehaviour<StageManager>.Instance.guildTowerFloor - 1];

			this.builder.Length = 0;
			this.builder.Append(towerData.Name.Localize());
			this.builder.Append(" ");
			this.builder.Append(string.Format(Locale.Locale.Localize("UI.TowerTrial.Reward.ResultFloor"), SingletonMonoBehaviour<StageManager>.Instance.guildTowerFloor));
			stageName.text = builder.ToString();
		}
        else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.WORLD_RAID)
        {
            // World raid names come from the localization key "Stage.<stage ID>.Name".
            this.builder.Length = 0;
            this.builder.Append("Stage.");
            this.builder.Append(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID);
            this.builder.Append(".Name");
            stageName.text = Locale.Locale.Localize(this.builder.ToString());
        }
		else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.GUILD_WAR)
		{
			stageName.text = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.stageInfo[_id].Name;
		}

		// The sprite starts at zero scale and stays invisible until onStartAnimation grows it.
		deco.transform.localScale = Vector3.zero;

		// The difficulty line is built only for NORMAL stages that are not elite, as "<localized
		// Difficulty> - <level>". Other types keep their earlier text, apart from tower trial.
		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.NORMAL && !SingletonMonoBehaviour<StageManager>.Instance.IsSelectEliteStage)
		{
			this.builder.Length = 0;
			this.builder.AppendFormat("{0} - ", Locale.Locale.Localize("UI.Common.Difficulty"));

			switch (SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty)
			{
				case StageData.StageDifficultyType.EASY:
					this.builder.Append(Locale.Locale.Localize("UI.Common.EASY"));
					difficulty.color = new Color(0f, 1f, 0.3f);
					break;
				case StageData.StageDifficultyType.NORMAL:
					this.builder.Append(Locale.Locale.Localize("UI.Common.NORMAL"));
					difficulty.color = new Color(0f, 0.79f, 0.97f);
					break;
				case StageData.StageDifficultyType.HARD:
					this.builder.Append(Locale.Locale.Localize("UI.Common.HARD"));
					difficulty.color = new Color(1f, 0.09f, 0.23f);
					break;
				case StageData.StageDifficultyType.HELL:
					this.builder.Append(Locale.Locale.Localize("UI.Common.HELL"));
					difficulty.color = new Color(1f, 0.01f, 0.01f);
					break;
				default:
					// An unknown difficulty clears the builder, so the label becomes empty and its
					// color is left unchanged.
					this.builder.Length = 0;
					break;
			}

			difficulty.text = this.builder.ToString();
		}
		
		isFirst = false;
	}
	
	public void StartAnimation()
	{
		// If Start has not run yet, the labels are left alone and only the animation starts.
		if (!isFirst)
		{
			if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL)
			{
				// Tower trial becomes "<TowerTrial> (<floor text>)" in the name label, and the
				// difficulty label is cleared.
				this.builder.Length = 0;
				this.builder.Append(Locale.Locale.Localize("UI.Challenge.TowerTrial"));
				this.builder.Append(" (");
				this.builder.Append(string.Format(Locale.Locale.Localize("UI.TowerTrial.Reward.ResultFloor"), SingletonMonoBehaviour<UITowerTrialManager>.Instance.CurrentFloor.ToString()));
				this.builder.Append(")");

				stageName.text = this.builder.ToString();
				difficulty.text = string.Empty;
			}
		}

		StartCoroutine(onStartAnimation());
	}

	private System.Collections.IEnumerator onStartAnimation()
	{
		// Waits for the end of the frame, then starts a 3-second ease-in move to (240, 38, 0) and
		// a 1.5-second grow to full scale. After 1.5 seconds it shrinks back to zero over 1.5
		// seconds, so the move ends just as the sprite disappears.
		yield return new WaitForEndOfFrame();

		TweenPosition.Begin(deco.gameObject, 3f, new Vector3(240f, 38f, 0f)).method = UITweener.Method.EaseIn;
		TweenScale.Begin(deco.gameObject, 1.5f, Vector3.one);

		yield return new WaitForSeconds(1.5f);

		TweenScale.Begin(deco.gameObject, 1.5f, Vector3.zero);
	}
}
