/*
 * Fetches ranking lists, the player's own rank and ranked characters' details from the server, and
 * pushes the results to UIRankManager. Lists are cached per info type and rank type. Team arena
 * lists go to rankTeamList, keyed only by info type; all other rank types go to rankList, keyed by
 * info type and then rank type. RequestRankingList serves from the cache when it can; otherwise it
 * sends a request and lets OnList fill the cache. RequestDetailInfo searches those cached lists by
 * name, so it only acts after a list has been loaded. Static helpers store integers per rank in
 * player prefs under keys such as Arena_Season.
 */
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using System;

[System.Serializable]
public class RankingController
{
    /// <summary>
    /// Holds lists for every rank type except TeamArena. OnList fills each key once and later
    /// responses never replace it; Clear empties this map.
    /// </summary>
    private Dictionary<InfoType, Dictionary<RankType, List<RankingModel>>> rankList = new Dictionary<InfoType, Dictionary<RankType, List<RankingModel>>>();
    /// <summary>
    /// Holds team arena lists keyed only by info type. Clear does not touch this map.
    /// </summary>
    private Dictionary<InfoType, List<RankTeamModel>> rankTeamList = new Dictionary<InfoType, List<RankTeamModel>>();

    public enum InfoType
    {
        TotalRank = 0,
        LeagueRank,
        Season,
        TotalCount,
        LeagueCount,
        Point,
    }

    public enum RankType
    {
        MonsterWave = 0,
        TowerTrial,
        Arena,
        TeamArena,
        Account,
        Power,
        WorldRaid,
        GuildWar,
    }

    /// <summary>
    /// The key joins the rank type and info type with an underscore, for example Power_TotalRank.
    /// -1 comes back when nothing was stored.
    /// </summary>
    public static int GetInfo(RankType rankType, InfoType infoType)
    {
        return PlayerPrefsManager.Instance.GetInt(rankType.ToString() + "_" + infoType.ToString(), -1);
    }

    public static void SetInfo(RankType rankType, InfoType infoType, int value)
    {
        PlayerPrefsManager.Instance.SetInt(rankType.ToString() + "_" + infoType.ToString(), value);
    }

    /// <summary>
    /// Uses the same key as GetInfo, read through GetIntAccount with a default of -1. It pairs with
    /// SetInfoAccount.
    /// </summary>
    public static int GetInfoAccount(RankType rankType, InfoType infoType)
    {
        return PlayerPrefsManager.Instance.GetIntAccount(rankType.ToString() + "_" + infoType.ToString(), -1);
    }

    public static void SetInfoAccount(RankType rankType, InfoType infoType, int value)
    {
        PlayerPrefsManager.Instance.SetIntAccount(rankType.ToString() + "_" + infoType.ToString(), value);
    }

    /// <summary>
    /// Only rankList is emptied. Cached team arena lists stay, so a later TeamArena request is
    /// still answered from rankTeamList.
    /// </summary>
    public void Clear()
    {
        rankList.Clear();
    }

    /// <summary>
    /// On a cache hit, UI_ResultList is called at once and the method returns without a request. On
    /// a miss, only TotalRank and LeagueRank send anything. Other info types, such as Season or
    /// Point, fall through with no request and no UI update.
    /// </summary>
    public void RequestRankingList(InfoType infoType, RankType rankType)
    {
        if (rankType == RankType.TeamArena)
        {
            if (rankTeamList.ContainsKey(infoType))
            {
                UIRankManager.Instance.UI_ResultList(rankTeamList[infoType]);
                return;
            }
        }
        else if (rankList.ContainsKey(infoType))
        {
            if (rankList[infoType].ContainsKey(rankType))
            {
                UIRankManager.Instance.UI_ResultList(rankList[infoType][rankType]);
                return;
            }
        }

        // TowerTrial uses its own endpoint for both total and league lists; the league form adds
        // isLeague true. Each callback captures infoType and rankType, so OnList files the
        // response under the key that was requested.
        if (infoType == InfoType.TotalRank)
        {
            if (rankType == RankType.TowerTrial)
            {
                NetworkManager.Instance.RequestAuto("Ranking/TotalRanking/Tower",
                    MessageData.Data("RankingType", rankType.ToString()),
                    (data) => { OnList(infoType, rankType, data); },
                    OnError);
            }
            else
            {
                NetworkManager.Instance.RequestAuto("Ranking/TotalRanking",
                    MessageData.Data("RankingType", rankType.ToString()),
                    (data) => { OnList(infoType, rankType, data); },
                    OnError);
            }
        }
        else if (infoType == InfoType.LeagueRank)
        {
            if (rankType == RankType.TowerTrial)
            {
                NetworkManager.Instance.RequestAuto("Ranking/TotalRanking/Tower",
                    MessageData.Data("RankingType", rankType.ToString(),
                        "isLeague", true),
                    (data) => { OnList(infoType, rankType, data); },
                    OnError);
            }
            else
            {
                NetworkManager.Instance.RequestAuto("Ranking/LeagueRanking",
                    MessageData.Data("RankingType", rankType.ToString(),
                        "isLeague", true),
                    (data) => { OnList(infoType, rankType, data); },
                    OnError);
            }
        }
    }

    /// <summary>
    /// A null or empty response is ignored. The response is cached only when its key is absent, but
    /// the UI is updated every time it is open. A second response for a cached key is therefore
    /// shown but not stored, and a response that arrives while the UI is closed is still cached.
    /// </summary>
    private void OnList(InfoType infoType, RankType rankType, string data)
    {
        if (string.IsNullOrEmpty(data))
            return;

        var recvJson = JsonMapper.ToObject<RankingInfoListModel>(data);

        if (rankType == RankType.TeamArena)
        {
            if (!rankTeamList.ContainsKey(infoType))
            {
                rankTeamList.Add(infoType, recvJson.rankTeamInfoList);
            }
            if (UIRankManager.IsInit)
            {
                UIRankManager.Instance.UI_ResultList(recvJson.rankTeamInfoList);
            }
        }
        else
        {
            if (!rankList.ContainsKey(infoType))
            {
                rankList.Add(infoType, new Dictionary<RankType, List<RankingModel>>());
            }

            if (!rankList[infoType].ContainsKey(rankType))
            {
                rankList[infoType].Add(rankType, recvJson.rankingInfoList);
            }

            if (UIRankManager.IsInit)
            {
                UIRankManager.Instance.UI_ResultList(recvJson.rankingInfoList);
            }
        }
    }

    /// <summary>
    /// Looks the character up by name in the list already cached for this info type and rank type;
    /// with nothing cached, it returns without a request. A ranker that already has equipments was
    /// filled earlier and is shown straight from the cache. Otherwise Common/CharacterInfo is
    /// fetched and OnRecvDetailInfo writes the reply into that same cached object, so the next call
    /// for that name skips the network.
    /// </summary>
    public void RequestDetailInfo(InfoType infoType, RankType rankType, string charName)
    {
        if (rankType == RankType.TeamArena)
        {
            if (!rankTeamList.ContainsKey(infoType))
                return;

            // Team entries are matched on character1's name only, and character1 is the ranker
            // used from here on.
            var targetRanker = rankTeamList[infoType].Find((obj) => obj.character1.name == charName).character1;
            if (targetRanker == null)
                return;

            if (targetRanker.equipments != null)
            {
                if (UIRankManager.IsInit)
                {
                    UIRankManager.Instance.UI_ResultDetailInfo(targetRanker);
                    UIRankManager.Instance.UI_SetMasterLevel(targetRanker.level, targetRanker.accountLevel);
                    UIRankManager.Instance.UI_ChangeMeshes(targetRanker.classType.ToString(), targetRanker.equipments);
                }
            }
            else
            {
                NetworkManager.Instance.RequestAuto("Common/CharacterInfo",
                    MessageData.Data("Name", charName),
                    (data) => OnRecvDetailInfo(ref targetRanker, data),
                    OnError);
            }
        }

        else
        {
            if (!rankList.ContainsKey(infoType))
                return;
            if (!rankList[infoType].ContainsKey(rankType))
                return;

            // When no cached entry has this name, the method returns below without any request.
            var targetRanker = rankList[infoType][rankType].Find((RankingModel obj) => obj.name == charName);

            if (targetRanker == null)
                return;

            // If the rank UI is not open, nothing is shown. No request is made either, because the
            // ranker already has equipments.
            if (targetRanker.equipments != null)
            {
                if (UIRankManager.IsInit)
                {
                    UIRankManager.Instance.UI_ResultDetailInfo(targetRanker);
                    UIRankManager.Instance.UI_SetMasterLevel(targetRanker.level, targetRanker.accountLevel);
                    UIRankManager.Instance.UI_ChangeMeshes(targetRanker.classType.ToString(), targetRanker.equipments);
                }
            }
            else
            {
                NetworkManager.Instance.RequestAuto("Common/CharacterInfo",
                    MessageData.Data("Name", charName),
                    (data) => OnRecvDetailInfo(ref targetRanker, data),
                    OnError);
            }
        }
    }

    /// <summary>
    /// The ranker comes from the request's lambda and is the object held in the cached list, so
    /// these assignments update the cache. A reply whose name differs from the ranker's name is
    /// dropped. The detail view receives the fresh model2, while the meshes use the class type and
    /// equipment just copied.
    /// </summary>
    private void OnRecvDetailInfo(ref RankingModel targetRanker, string data)        //net
    {
        CharacterInfoModel model2 = JsonMapper.ToObject<CharacterInfoModel>(data);

        if (targetRanker.name != model2.name)
            return;

        if (model2 == null)
            return;

        targetRanker.order = model2.order;
        targetRanker.classType = model2.classType;
        targetRanker.equipments = model2.equipments;
        targetRanker.skillList = model2.skillList;
        targetRanker.accountSkillList = model2.accountSkillList;
        targetRanker.subCharacterList = model2.subCharacterList;

        targetRanker.level = model2.level;
        targetRanker.accountLevel = model2.accountLevel;
        targetRanker.guildMember = model2.guildMember;

        targetRanker.avatarWeaponCount = model2.avatarWeaponCount;
        targetRanker.avatarBodyCount = model2.avatarBodyCount;
        targetRanker.avatarWingCount = model2.avatarWingCount;

        targetRanker.guildTowerList = model2.guildTowerList;
        targetRanker.seasonClassList = model2.seasonClassList;
        targetRanker.skillSlotList = model2.skillSlotList;

        if (UIRankManager.IsInit)
        {
            UIRankManager.Instance.UI_ResultDetailInfo(model2);
            UIRankManager.Instance.UI_ChangeMeshes(targetRanker.classType.ToString(), targetRanker.equipments);
        }
    }

    /// <summary>
    /// Overload for RankingDefaultModel targets. It copies a smaller set of fields than the
    /// RankingModel overload: no guild, avatar, guild tower, season class or skill slot data. It
    /// then performs the same UI update.
    /// </summary>
    private void OnRecvDetailInfo(ref RankingDefaultModel targetRanker, string data)        //net
    {
        CharacterInfoModel model2 = JsonMapper.ToObject<CharacterInfoModel>(data);

        if (targetRanker.name != model2.name)
            return;

        if (model2 == null)
            return;

        targetRanker.order = model2.order;
        targetRanker.classType = model2.classType;
        targetRanker.equipments = model2.equipments;
        targetRanker.skillList = model2.skillList;
        targetRanker.accountSkillList = model2.accountSkillList;
        targetRanker.subCharacterList = model2.subCharacterList;

        targetRanker.level = model2.level;
        targetRanker.accountLevel = model2.accountLevel;

        if (UIRankManager.IsInit)
        {
            UIRankManager.Instance.UI_ResultDetailInfo(model2);
            UIRankManager.Instance.UI_ChangeMeshes(targetRanker.classType.ToString(), targetRanker.equipments);
        }
    }

    /// <summary>
    /// Account has no own-rank request and returns at once. TeamArena uses MyTeamRanking and is
    /// shown as a rank and a rank count. TowerTrial and every other type use the single-player
    /// endpoints handled by OnMyRankingInfo.
    /// </summary>
    public void RequestMyRankingInfo(RankType rankType)
    {
        if (rankType == RankType.Account)
            return;

        if (rankType == RankType.TeamArena)
        {
            NetworkManager.Instance.RequestAuto("Ranking/MyTeamRanking",
                MessageData.Data("RankingType", rankType.ToString()),
                OnMyTeamRankingInfo,
                OnError);
        }
        else if (rankType == RankType.TowerTrial)
        {
            NetworkManager.Instance.RequestAuto("Ranking/MyRanking/Tower",
                MessageData.Data("RankingType", rankType.ToString()),
                OnMyRankingInfo,
                OnError);
        }
        else
        {
            NetworkManager.Instance.RequestAuto("Ranking/MyRanking",
                MessageData.Data("RankingType", rankType.ToString()),
                OnMyRankingInfo,
                OnError);
        }
    }

    /// <summary>
    /// Own-rank results are not cached. Each call parses the reply and forwards rankingInfo only
    /// when the rank UI is open.
    /// </summary>
    private void OnMyRankingInfo(string data)
    {
        RankingInfoModel model = JsonMapper.ToObject<RankingInfoModel>(data);

        if(UIRankManager.IsInit)
        {
            UIRankManager.Instance.UI_ResultMyRankInfo(model.rankingInfo);
        }
    }

    /// <summary>
    /// Only the team entry's rank and cntRank reach the UI, through UI_ResultTotalRankInfo.
    /// </summary>
    private void OnMyTeamRankingInfo(string data)
    {
        TeamRankingInfoModel model = JsonMapper.ToObject<TeamRankingInfoModel>(data);

        RankTeamModel teamPlayerInfo = model.rankingInfo;

        if(UIRankManager.IsInit)
        {
            UIRankManager.Instance.UI_ResultTotalRankInfo(teamPlayerInfo.rank, teamPlayerInfo.cntRank);
        }
    }

    /// <summary>
    /// This is the error callback for every request in this class. It ignores the error model and
    /// returns false, and because no success callback runs, a failed request leaves the caches
    /// unchanged.
    /// </summary>
    private bool OnError(KritikaMobile.Network.Model.GeneralErrorModel errorModel)
    {
        return false;
    }
}
