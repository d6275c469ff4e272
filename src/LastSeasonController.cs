/*
 * Shows the previous season's top three rankers for the selected ranking type as 3D character
 * models with info rows. RequestLastSeasonTop3 either re-shows models already built for that type,
 * or calls Init and asks the server for last season's top three. OnList then requests each
 * ranker's character info by name. OnRecvDetailInfo fills that ranker's row and passes the
 * equipment to ChangeMeshes, which builds the model, its effects and its pet. The rows, model
 * parents, drag panels and the mesh controller lists built in Init are all indexed by rank
 * position 0 to 2.
 */
using UnityEngine;
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;

public class LastSeasonController : MonoBehaviour {

    /// <summary>
    /// Ranking row objects, each carrying a LastSeasonRankingContents that Init clears and
    /// OnRecvDetailInfo fills at the ranker's index.
    /// </summary>
    public List<GameObject> rankingTop3List = new List<GameObject>();
    /// <summary>
    /// Per-rank panels whose MouseDragWheelController receives the loaded model's transform as a
    /// drag target, indexed like modelParentList.
    /// </summary>
    public List<GameObject> modelDragPanelList;
    /// <summary>
    /// Per-rank roots that receive the player mesh; each needs a child named "Pet" with a
    /// PetMeshController, which Init collects in this list's order.
    /// </summary>
    public List<GameObject> modelParentList;
    public GameObject seasonBackground;
    public Texture seasonBackgroundTexture;

    // List for save change mesh
    private List<PlayerMeshController> modelMeshControllerList = new List<PlayerMeshController>();
    /// <summary>
    /// Filled by Init in modelParentList order, so index i is the pet under modelParentList[i].
    /// </summary>
    private List<PetMeshController> petModelMeshControllerList = new List<PetMeshController>();
    /// <summary>
    /// Ranking type whose models are currently built; OnList sets it when a reply arrives, and
    /// RequestLastSeasonTop3 compares it to skip a new request. It is empty until the first reply,
    /// so the first call always requests.
    /// </summary>
    private string rankType = string.Empty;

    public GameObject lightObject;
    /// <summary>
    /// Number of rankers in the last reply; RequestLastSeasonTop3 re-activates this many model
    /// parents when the cached type matches.
    /// </summary>
    private int showModelCount;

    void Start () {
    }
	
    void Update () {
    }

    /// <summary>
    /// Clears the rows, then appends three player mesh controllers that start with Gradiberserker
    /// class info; OnList replaces that class per ranker. The pet controller under each model
    /// parent is collected and hidden until ChangeMeshes finds a pet.
    /// </summary>
    public void Init () {
        for (int i = 0; i < rankingTop3List.Count; i ++) {
            rankingTop3List[i].GetComponent<LastSeasonRankingContents>().Clear();
        }

        for (int i = 0; i < 3; i ++) {
            modelMeshControllerList.Add(new PlayerMeshController(StaticData.StaticDataManager.Instance.ClassInfo[StaticData.ClassData.ClassType.Gradiberserker.ToString()], false, false));
        }

        foreach (GameObject model in modelParentList) {
            Transform petTrans = model.transform.FindChild("Pet");
            petModelMeshControllerList.Add(petTrans.gameObject.GetComponent<PetMeshController>());
            petTrans.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// When the selected type equals rankType, the models from the last load still exist, so only
    /// the first showModelCount parents and the light are turned back on. Otherwise Init runs and
    /// the previous season's list ("CurrentSeason" false) is requested; Tower Trial uses its own
    /// endpoint. The lambda captures type, so OnList gets the type that was asked for even if the
    /// selection changes before the reply.
    /// </summary>
    public void RequestLastSeasonTop3() {
        if (rankType == UIRankManager.Instance.UI_GetSelectedRankingType().ToString()) {
            for (int i = 0; i < showModelCount; i ++) {
                modelParentList[i].SetActive(true);
            }
            lightObject.SetActive(true);
        }
        else {
            Init();
            RankingController.RankType type = UIRankManager.Instance.UI_GetSelectedRankingType();
            if (type == RankingController.RankType.TowerTrial) {
                NetworkManager.Instance.RequestAuto("ranking/top3/tower", MessageData.Data("RankingType", type.ToString(), "CurrentSeason", "false"), (string data) => { OnList(type, data); }, OnError);
            }
            else {
                NetworkManager.Instance.RequestAuto("Ranking/Top3", MessageData.Data("RankingType", type.ToString(), "CurrentSeason", "false"), (string data) => { OnList(type, data); }, OnError);
            }
        }
    }

    /// <summary>
    /// Shows or hides every model parent and the light together, leaving loaded meshes and rankType
    /// as they are.
    /// </summary>
    public void EnableModelParent (bool isEnable) {
        foreach (GameObject model in modelParentList) {
            model.SetActive(isEnable);
        }
        lightObject.SetActive(isEnable);
    }

    /// <summary>
    /// Drops the reply if it is empty, or if the ranking screen has left the LastSeason state in
    /// the meantime, so a late response does not build models on another view.
    /// </summary>
    private void OnList(RankingController.RankType type, string data) {
        if (string.IsNullOrEmpty(data)) {
            return;
        }

        if (UIRankManager.Instance.UI_GetCurrentRankingState() != UIRankManager.RankingState.LastSeason) {
            return;
        }

        // Reset before parsing, so a reply with a null list leaves no models to re-show. rankType
        // is still recorded here, from the current selection.
        showModelCount = 0;
        rankType = UIRankManager.Instance.UI_GetSelectedRankingType().ToString();

        // Team Arena replies carry teams in rankTeamInfoList, and only each team's character1 is
        // displayed; other types use rankingInfoList. Each entry i is written into
        // modelMeshControllerList[i], so at most three entries are expected, matching the three
        // controllers Init adds.
        RankingInfoListModel rankingList = LitJson.JsonMapper.ToObject<RankingInfoListModel>(data);
        if (type == RankingController.RankType.TeamArena) {
            if(rankingList.rankTeamInfoList == null) {
                return;
            }

            showModelCount = rankingList.rankTeamInfoList.Count;
            for (int i = 0; i < rankingList.rankTeamInfoList.Count; i ++) {
                modelMeshControllerList[i].ClassInfo = StaticData.StaticDataManager.Instance.ClassInfo[rankingList.rankTeamInfoList[i].character1.classType.ToString()];
            }

            if (rankingList.rankTeamInfoList.Count >= 1) {
                // Sends one character info request per shown ranker, up to three. Each callback
                // keeps its rank index and ranker object, so replies can arrive in any order and
                // still land on the right slot.
                NetworkManager.Instance.RequestAuto("Common/CharacterInfo", MessageData.Data("Name", rankingList.rankTeamInfoList[0].character1.name), (string data2) => { OnRecvDetailInfo(0, rankingList.rankTeamInfoList[0].character1, data2); }, OnError);
            }
            if (rankingList.rankTeamInfoList.Count >= 2) {
                NetworkManager.Instance.RequestAuto("Common/CharacterInfo", MessageData.Data("Name", rankingList.rankTeamInfoList[1].character1.name), (string data2) => { OnRecvDetailInfo(1, rankingList.rankTeamInfoList[1].character1, data2); }, OnError);
            }
            if (rankingList.rankTeamInfoList.Count >= 3) {
                NetworkManager.Instance.RequestAuto("Common/CharacterInfo", MessageData.Data("Name", rankingList.rankTeamInfoList[2].character1.name), (string data2) => { OnRecvDetailInfo(2, rankingList.rankTeamInfoList[2].character1, data2); }, OnError);
            }
        }
        else {
            if (rankingList.rankingInfoList == null) {
                return;
            }

            showModelCount = rankingList.rankingInfoList.Count;
            for (int i = 0; i < rankingList.rankingInfoList.Count; i ++) {
                modelMeshControllerList[i].ClassInfo = StaticData.StaticDataManager.Instance.ClassInfo[rankingList.rankingInfoList[i].classType.ToString()];
            }

            if (rankingList.rankingInfoList.Count >= 1) {
                NetworkManager.Instance.RequestAuto("Common/CharacterInfo", MessageData.Data("Name", rankingList.rankingInfoList[0].name), (string data2) => { OnRecvDetailInfo(0, rankingList.rankingInfoList[0], data2); }, OnError);
            }
            if (rankingList.rankingInfoList.Count >= 2) {
                NetworkManager.Instance.RequestAuto("Common/CharacterInfo", MessageData.Data("Name", rankingList.rankingInfoList[1].name), (string data2) => { OnRecvDetailInfo(1, rankingList.rankingInfoList[1], data2); }, OnError);
            }
            if (rankingList.rankingInfoList.Count >= 3) {
                NetworkManager.Instance.RequestAuto("Common/CharacterInfo", MessageData.Data("Name", rankingList.rankingInfoList[2].name), (string data2) => { OnRecvDetailInfo(2, rankingList.rankingInfoList[2], data2); }, OnError);
            }
        }
    }

    /// <summary>
    /// Applies one ranker's character info and ignores the reply unless its name matches the ranker
    /// it was requested for. It copies order, class, gear, skills and sub characters into the
    /// ranker model, initializes the row at rankingIndex, rebuilds the model and turns the light
    /// on.
    /// </summary>
    private void OnRecvDetailInfo(int rankingIndex, RankingDefaultModel targetRanker, string data) {
        CharacterInfoModel model = LitJson.JsonMapper.ToObject<CharacterInfoModel>(data);

        if (targetRanker.name != model.name) {
            return;
        }
        if (model == null) {
            return;
        }

        targetRanker.order = model.order;
        targetRanker.classType = model.classType;
        targetRanker.equipments = model.equipments;
        targetRanker.skillList = model.skillList;
        targetRanker.accountSkillList = model.accountSkillList;
        targetRanker.subCharacterList = model.subCharacterList;
        rankingTop3List[rankingIndex].GetComponent<LastSeasonRankingContents>().Init(model);

        ChangeMeshes(rankingIndex, model.classType.ToString(), model.equipments);
        lightObject.SetActive(true);
    }

    /// <summary>
    /// Picks mesh and effect paths from the equipment list and loads them on the model at index
    /// ranking. The avatar weapon wins over a normal weapon in either order: if WEAPON comes first,
    /// AVATAR_WEAPON overwrites its path, and if AVATAR_WEAPON comes first, the WEAPON branch keeps
    /// it because the path is no longer empty. The normal weapon's enhanceLevel is kept in both
    /// cases for the character effect.
    /// </summary>
    public void ChangeMeshes(int ranking, string classTypeString, List<Common.Equipment> equipments)
    {
        string weaponPath = string.Empty;
        string suitPath = string.Empty;
        string suitEffectPath = string.Empty;

        int enhanceLevel = 0;
        Lobby.Inventory.SlotData petSlotData = null;
        foreach (Common.Equipment eq in equipments)
        {
            // Every itemId is looked up in itemInfo with no missing-key check.
            StaticData.ItemData currentData = StaticData.StaticDataManager.Instance.itemInfo[eq.itemId];
            if (currentData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_WEAPON)
            {
                weaponPath = currentData.EquipInfo.MeshPath;
            }
            else if (currentData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.WEAPON)
            {
                if (string.IsNullOrEmpty(weaponPath)) {
                    weaponPath = currentData.EquipInfo.MeshPath;
                }
                enhanceLevel = eq.enhanceLevel;
            }

            if (currentData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_BODY)
            {
                suitPath = currentData.EquipInfo.MeshPath;
            }

            if (currentData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY)
            {
                suitEffectPath = currentData.EquipInfo.EffectPath;
            }

            if (currentData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.PET)
            {
                petSlotData = new Lobby.Inventory.SlotData(eq);
            }
        }

        // When no weapon or body item is found, the class defaults for classTypeString are used,
        // so the model always gets a body and a weapon path.
        if (string.IsNullOrEmpty(weaponPath)) {
            weaponPath = StaticData.StaticDataManager.Instance.ClassInfo[classTypeString].GetDefaultWeaponMeshPath(false);
        }

        if (string.IsNullOrEmpty(suitPath))
        {
            suitPath = StaticData.StaticDataManager.Instance.ClassInfo[classTypeString].GetDefaultMeshPath(false);
        }

        // The parent is activated before loading; the loaded mesh transform is then registered
        // with this rank's drag panel.
        modelParentList[ranking].SetActive(true);
        modelMeshControllerList[ranking].LoadPlayerMesh(modelParentList[ranking], suitPath, weaponPath, false);
        modelDragPanelList[ranking].GetComponent<MouseDragWheelController>().AddTarget(modelMeshControllerList[ranking].PlayerMesh.PlayerMesh.transform);
        string normalEffect = string.Empty;
        // Takes the effect path of the first equipment whose equipPart is 0 or 9; break keeps the
        // first match, and normalEffect stays empty if there is none.
        for (int i=0; i<equipments.Count; i++) {
            if (equipments[i].equipPart == 0 || equipments[i].equipPart == 9) {
                normalEffect = StaticData.StaticDataManager.Instance.itemInfo[equipments[i].itemId].EquipInfo.EffectPath;
                break;
            }
        }
        modelMeshControllerList[ranking].LoadCharacterEffect(modelParentList[ranking], classTypeString, enhanceLevel, normalEffect);
        modelMeshControllerList[ranking].LoadEquipmentEffect(modelParentList[ranking], suitEffectPath);

        // Shows this rank's pet with the pet item, or hides it so a pet from an earlier ranker
        // does not remain on the model.
        if (petSlotData != null) {
            petModelMeshControllerList[ranking].gameObject.SetActive(true);
            petModelMeshControllerList[ranking].ShowPetModel(petSlotData, petModelMeshControllerList[ranking].gameObject, modelDragPanelList[ranking]);
        }
        else
            petModelMeshControllerList[ranking].gameObject.SetActive(false);
    }

    /// <summary>
    /// Replaces the main texture of the background renderer's material with
    /// seasonBackgroundTexture.
    /// </summary>
    public void Change3DBackground() {
        seasonBackground.GetComponent<MeshRenderer>().material.mainTexture = seasonBackgroundTexture;
    }

    /// <summary>
    /// Returns false and does nothing else; SelectRankingController's handler returns true after
    /// showing a popup.
    /// </summary>
    private bool OnError(GeneralErrorModel errorModel) {
        return false;
    }
}
