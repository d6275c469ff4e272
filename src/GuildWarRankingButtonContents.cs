/*
 * Shows one guild's rank, points and name in a ranking row. Clicking a row opens the guild scene
 * for that guild, but only while the season ranking list is the active one.
 */
using Locale;
using KritikaMobile.Network.Model;
using StaticData;

public class GuildWarRankingButtonContents : GuildWarButtonContents
{
    public override void SetData(GuildWarRankingModel data)
    {
        // Without a model, the row shows dashes with the player's own guild name.
        if (data == null) {
            rankLabel.text = "-";
            contentsLabel.text = "-";
            nameLabel.text = PlayerManager.Instance.currentCharacterInfo.guildController.myGuild.guildName;
            return;
        }

        if (rankIcon != null)
        {
            // Ranks 1 to 3 each get their own sprite suffix, and any higher rank uses "4". For
            // example, rank 2 gives iconName+"2" and rank 7 gives iconName+"4".
            rankIcon.spriteName = iconName + (data.ranking > 3? "4":data.ranking.ToString()); 
        }
        rankLabel.text = data.ranking.ToString();
        contentsLabel.text = data.point.ToString();
        nameLabel.text = data.guildName;
    }

    private void OnClick()
    {
        if(UIGuildWarManager.Instance.rankingListController.CurrentRankingList is GuildWarRankingListSeason)
        {
            // Only the guild name, read back from the label, is passed on to the guild scene.
            var guild = new Guild();
            guild.guildName = nameLabel.text;
            PlayerManager.Instance.moveCharacterGuildInfo = guild;
            SceneLoader.Load(StaticdataConstants.SCENE_GUILD, null);
        }
    }
}
