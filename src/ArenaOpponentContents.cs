/*
 * Fills one card of the arena opponent list, either from a revenge record or from an opponent
 * model, and turns a click on its challenge button into an arena mode choice and a selection
 * request. Only the opponent-model overload of OnSetData stores its argument in info, which the
 * click handler and opponentClass read. That overload also shows or hides teamMembers by
 * ArenaManager.arenaType, and the click handler later reads that active state back to pick Arena
 * or TeamArena. In team mode the member rows list the leader first, then the other members sorted
 * by power.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Lobby.Inventory;

public class ArenaOpponentContents : MonoBehaviour
{
    #region NGUI오브젝트
    /// <summary>
    /// Besides showing the team rows, its active state serves as the team-mode flag read by
    /// OnClickButtonEvent and by the end of the opponent-model OnSetData.
    /// </summary>
    public GameObject teamMembers;                      // 팀아레나 시 팀원슬롯 오브젝트.
    public UISprite   iconClass;                        // 계급 아이콘.
    public ItemSlot   petSlot;                          // 페트 슬롯.
    public ItemSlot   petSlotOfTeam;                    // 팀페트 슬롯.
    public UILabel    labelGrade;                       // 계급 텍스트.
    public UILabel    labelName;                        // 유저명 텍스트.
    public UILabel    labelRank;                        // 계급 순위 텍스트.
    public UILabel    labelLevel;                       // 레벨 텍스트.
    public UILabel    labelPower;                       // 전투력 텍스트.
    public UILabel    titlePower;                       // 전투력 타이틀.

    public GameObject gameObjAwakeningEffect;           // 각성 이펙트 오브젝트
    public GameObject gameObjSuperAwakeningEffect;      // 초월각성 이펙트 오브젝트
    /// <summary>
    /// Indexed in parallel with members; rows whose index is at or past this list's Count get no
    /// effect update.
    /// </summary>
    public List<GameObject> gameObjTeamAwakeningEffectList; // 팀원의 각성, 초월각성 이펙트 오브젝트

    #endregion

    #region constCode
    /// <summary>
    /// OnClickButtonEvent parses the clicked object's name with Enum.Parse, so a button object must
    /// be named exactly after a member here or the parse throws.
    /// </summary>
    public enum ButtonType
    {
        Button_Challenge
    }

    // 페트 장착 부위.
    private const int PetEquipPart = 13;
    #endregion

    #region Member property
    /// <summary>
    /// Null until the opponent-model OnSetData runs; while null, the challenge click does nothing
    /// but play the sound, and opponentClass returns ERROR.
    /// </summary>
    KritikaMobile.Network.Model.OpponentModel.Opponent info;

    // 팀원 게임오브젝트 리스트.
    public List<GameObject> members = new List<GameObject>(); 

    // 팀원 데이터 리스트.
    List<KritikaMobile.Network.Model.OpponentModel.Opponent> memberDataList = new List<KritikaMobile.Network.Model.OpponentModel.Opponent>();

    /// <summary>
    /// 상대방 클래스 타입.
    /// </summary>
    public StaticData.ClassData.ClassType opponentClass{ get{return info == null ? StaticData.ClassData.ClassType.ERROR : info.classType;} }


    /// <summary>
    /// 순서별 인덱스.
    /// </summary>
    int index;
    public int Index
    {
        get{ return index;}
        set{ index = value;}
    }


    #endregion

    void Start()
    {
    }
    void Update()
    {
    }

    /// <summary>
    /// Plays the click sound, then for the challenge button writes the arena type and passes the
    /// opponent's grade to UIArenaOpponentManager.OnSelectOpponent.
    /// </summary>
    private void OnClickButtonEvent ( GameObject _go )
    {
         if( this.gameObject.GetComponent<UISoundController>() == null )
        {
            this.gameObject.AddComponent<UISoundController>();
        }
        this.gameObject.GetComponent<UISoundController>().prefabName   = "Sound/Prefab/UI/Button_Click";

        this.gameObject.GetComponent<UISoundController>().Play();

        ButtonType type = (ButtonType)Enum.Parse( typeof(ButtonType), _go.name);

        switch (type)
        {
            case ButtonType.Button_Challenge:
                if( info != null ) 
                {
                    // A hidden member panel maps to Arena and a shown one to TeamArena, so a card
                    // set up while the type was Revenge or RivalBattle switches the type to Arena
                    // when clicked.
                    if( !teamMembers.activeSelf )
                    {
                        SingletonMonoBehaviour<ArenaManager>.Instance.arenaType = ArenaManager.ArenaType.Arena;
                    }
                    else
                    {
                        SingletonMonoBehaviour<ArenaManager>.Instance.arenaType = ArenaManager.ArenaType.TeamArena;
                    }
                    SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.OnSelectOpponent( info.grade );
                }
                break;
        }
    }

    /// <summary>
    /// 팀원 순서 정렬을 위해 전투력 순으로 소팅.
    /// </summary>
    /// <param name="a">A.</param>
    /// <param name="b">B.</param>
    public static int SortOpponentPower( KritikaMobile.Network.Model.OpponentModel.Opponent a, KritikaMobile.Network.Model.OpponentModel.Opponent b)
    {
        // Ascending by power: a at 500 against b at 800 gives a negative result, so the weaker
        // member sorts first; equal powers compare as 0, and their order after List.Sort is not
        // fixed.
        return a.power.CompareTo(b.power);
    }

    /// <summary>
    /// 이전 대전 상대 세팅.
    /// </summary>
    /// <param name="_opponent">Opponent data.</param>
    public void OnSetData( UIRevengeModel _opponent )
    {
        // 계급문양 출력.
        iconClass.gameObject.SetActive( true );

        // 팀 아레나 팀원 데이터 출력.
        teamMembers.gameObject.SetActive( false );

         // The builder is a shared singleton buffer, so Length is set to 0 to drop whatever it
         // held before appending.
         System.Text.StringBuilder stringBuilder = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        
        // 계급 출력.
        stringBuilder.Length = 0;
            
       

            // Revenge cards always use the colour prefix for grade value 2 followed by the revenge
            // battle text, not the opponent's own grade.
            stringBuilder.Append(StaticFunctions.GetColorArenaGradeValue( 2));
            stringBuilder.Append(Locale.Locale.Localize("UI.Arena.RevengeBattle"));
        
        labelGrade.text = stringBuilder.ToString();
        
        // 클래스 문양 출력.
        iconClass.spriteName = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[((StaticData.ClassData.ClassType)_opponent.classType).ToString()].arenaSpriteName;

        // 유저명 텍스트.
        labelName.text  = _opponent.characterName;

        // 계급 순위 텍스트.
        labelRank.text  = _opponent.rank.ToString();

        // 레벨 텍스트.
        labelLevel.text = _opponent.level.ToString();
        
        // 전투력 텍스트.
        labelPower.text = _opponent.power.ToString();

        // 페트 장착시 아이콘 출력.
        petSlot.gameObject.SetActive( false );
        // Every equipment entry is scanned; if several carry the pet part, the last one fills
        // petSlot, and the slot stays hidden when equipments is null or has no pet.
        if (_opponent.equipments != null)
        {
            foreach (Common.Equipment slot in _opponent.equipments)
            {
                if (slot.equipPart == PetEquipPart)
                {
                    petSlot.gameObject.SetActive( true );
                    
                    SlotData data = new SlotData( slot );
                    petSlot.SetItemSlotInfo( data );
                    petSlot.SetEquip( false );
                }
            }
        }

        // 전투력 타이틀
        titlePower.text = Locale.Locale.Localize("UI.Status.Power");

        //각성, 초월각성 이펙트
        gameObjAwakeningEffect.SetActive((int)_opponent.classType >= 100 && (int)_opponent.classType < 200);
        // With the line above: class type values 100 to 199 show the awakening effect, 200 and up
        // the super-awakening effect, and below 100 neither; 150 shows only the first, 210 only
        // the second.
        gameObjSuperAwakeningEffect.SetActive((int)_opponent.classType >= 200);

    }

    /// <summary>
    /// 대전 상대 세팅.
    /// </summary>
    /// <param name="_opponent">Opponent data.</param>
    public void OnSetData( KritikaMobile.Network.Model.OpponentModel.Opponent _opponent )
    {
        info = _opponent;

        // 계급문양 출력.
        iconClass.gameObject.SetActive( SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena 
                                        || SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge || SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.RivalBattle);
        // 팀 아레나 팀원 데이터 출력.
       

        teamMembers.gameObject.SetActive( SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.TeamArena );

         
        // 계급 출력.
        if(SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.RivalBattle)
        {
            // Rival battles show a fixed rival label instead of a grade; an arena type matched by
            // neither branch leaves labelGrade unchanged.
            labelGrade.text = Locale.Locale.Localize("UI.RivalBattle.Rival");
        }
        else if ( ArenaManager.ArenaType.Arena == SingletonMonoBehaviour<ArenaManager>.Instance.arenaType 
               || ArenaManager.ArenaType.TeamArena == SingletonMonoBehaviour<ArenaManager>.Instance.arenaType
                || ArenaManager.ArenaType.Revenge == SingletonMonoBehaviour<ArenaManager>.Instance.arenaType)
        {
            // The buffer is used twice: first to build the localization key, grade 3 giving
            // "UI.Arena.Grade3", then cleared again to join the grade colour prefix with the
            // localized grade name.
            System.Text.StringBuilder stringBuilder = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
            string gradeKey = "";
            stringBuilder.Length = 0;
            
            gradeKey = stringBuilder.Append("UI.Arena.Grade").Append(_opponent.grade).ToString();
            stringBuilder.Length = 0;
            labelGrade.text = stringBuilder.Append(StaticFunctions.GetColorArenaGradeValue( _opponent.grade)).Append(Locale.Locale.Localize(gradeKey)).ToString();
        }

        // 클래스 문양 출력.
        iconClass.spriteName = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[_opponent.classType.ToString()].arenaSpriteName;

        // 유저명 텍스트.
        labelName.text  = _opponent.name;

        // 계급 순위 텍스트.
        labelRank.text = SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.RivalBattle ? "-" : _opponent.rank.ToString();

        // 레벨 텍스트.
        labelLevel.text = _opponent.level.ToString();
        
        // 전투력 텍스트.
        if( SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.TeamArena )
        {
            // 팀 아레나 일시 팀 전체 전투력을 텍스트.
            int totalPower = 0;
            // The shown team power adds every entry of teamMembers, including the leader at index
            // 0 and entries with level 0 or below that get no row later: 1000, 800 and 700 show
            // 2500.
            foreach( KritikaMobile.Network.Model.OpponentModel.Opponent member in _opponent.teamMembers )
            {
                totalPower += member.power;
            }

            labelPower.text = totalPower.ToString();

            // All members' equipment feeds the single team pet slot, so the last pet found in list
            // order wins; petSlot is not touched on this path and keeps its earlier state.
            petSlotOfTeam.gameObject.SetActive( false );
            foreach( KritikaMobile.Network.Model.OpponentModel.Opponent member in _opponent.teamMembers )
            {
                // 페트 장착시 아이콘 출력. (팀아레나)
                if (member.equipments != null )
                {
                    foreach (Common.Equipment slot in member.equipments)
                    {
                        if (slot.equipPart == PetEquipPart)
                        {
                            petSlotOfTeam.gameObject.SetActive( true );
                            
                            SlotData data = new SlotData( slot );
                            petSlotOfTeam.SetItemSlotInfo( data );
                            petSlotOfTeam.SetEquip( false );
                        }
                    }
                }
            }
        }
        else
        {
            labelPower.text = _opponent.power.ToString();

            // 페트 장착시 아이콘 출력.
            petSlot.gameObject.SetActive( false );
            if (_opponent.equipments != null)
            {
                foreach (Common.Equipment slot in _opponent.equipments)
                {
                    if (slot.equipPart == PetEquipPart)
                    {
                        petSlot.gameObject.SetActive( true );
                        
                        SlotData data = new SlotData( slot );
                        petSlot.SetItemSlotInfo( data );
                        petSlot.SetEquip( false );
                    }
                }
            }
        }

        // 전투력 타이틀
        titlePower.text = SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.TeamArena ? Locale.Locale.Localize("UI.ArenaMode.TotalPower") : Locale.Locale.Localize("UI.Status.Power");

        // teamMembers was activated above exactly when arenaType is TeamArena, so this test
        // follows that type; team cards update per-member effects and leave the card-level effect
        // objects as they were. The team path needs teamMembers to hold at least the leader at
        // index 0.
        if(!teamMembers.activeSelf)
        {
            //각성, 초월각성 이펙트
            gameObjAwakeningEffect.SetActive((int)_opponent.classType >= 100 && (int)_opponent.classType < 200);
            gameObjSuperAwakeningEffect.SetActive((int)_opponent.classType >= 200);
        }
        else
        {
            // 팀원 데이터 생성 및
            memberDataList = new List<KritikaMobile.Network.Model.OpponentModel.Opponent>();

        // 팀 대표 유저는 무조건 첫번째 출력.
        memberDataList.Add( _opponent.teamMembers[0] );

        // 이후 팀원들을 전투력 순으로 정렬.
        List<KritikaMobile.Network.Model.OpponentModel.Opponent> sortedMembers = new List<KritikaMobile.Network.Model.OpponentModel.Opponent>();
        // Entries from index 1 onward with level 0 or below are dropped, while the leader is kept
        // whatever its level: levels 50, 0, 40, 45 give the leader plus the members at 40 and 45.
        for( int i = 1 , count = _opponent.teamMembers.Count; i < count; ++i )
        {
            if( _opponent.teamMembers[i].level <= 0 ) continue;

            sortedMembers.Add( _opponent.teamMembers[i] );
        }
        
        if( sortedMembers.Count > 1 ) sortedMembers.Sort( SortOpponentPower );

        memberDataList.AddRange( sortedMembers );


        // 팀원 데이터 출력.
        if( teamMembers.gameObject.activeSelf )
        {
            // Exactly three rows are handled, so members needs at least three entries; rows at or
            // past memberDataList.Count are hidden, and data beyond the third row is not shown. A
            // leader plus one valid member shows rows 0 and 1 and hides row 2.
            for( int i = 0 , count = 3; i < count; ++i )
            {
                members[i].SetActive( i < memberDataList.Count );
                if( members[i].activeSelf )
                {
                    // Child widgets are matched by name with the row index as suffix, so row i
                    // must contain IconClassType_i and LabelLevel_i; GetComponentsInChildren
                    // without arguments skips inactive children.
                    UISprite[] spriteDots = members[i].GetComponentsInChildren<UISprite>();
                    foreach( UISprite sprites in spriteDots )
                    {
                        if( sprites.name == "IconClassType_" + i )
                        {
                            sprites.spriteName = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[memberDataList[i].classType.ToString()].friendSpriteName;
                        }
                    }
                    UILabel[] labelDots = members[i].GetComponentsInChildren<UILabel>();
                    foreach( UILabel labels in labelDots )
                    {
                        if( labels.name == "LabelLevel_" + i )
                        {
                            labels.text = string.Format(Locale.Locale.Localize("UI.Common.Level"),  memberDataList[i].level.ToString() );
                        }
                    }

                    //각성, 초월각성 이펙트
                    if(gameObjTeamAwakeningEffectList != null && gameObjTeamAwakeningEffectList.Count > i)
                    {
                        // Here the effect comes from the class data's isAwakened flag rather than
                        // the 100/200 class type ranges used for single cards.
                        gameObjTeamAwakeningEffectList[i].SetActive(SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[memberDataList[i].classType.ToString()].isAwakened);
                    }
                }
            }
        }
        }
    }
}
