/*
 * Fills one team-arena battle-log row: direction and win/lose markers, elapsed hours, the three
 * characters' classes and levels, and the point change coloured by sign. SetData keeps the parent
 * popup and the three names, so a later click on a character can ask the popup for that
 * character's details.
 */
using UnityEngine;
using KritikaMobile.Network.Model;
using System;
using Locale;
using StaticData;
using SecureTypeForUnity;

public class TeamArenaRecordItem : MonoBehaviour
{
    public int Index = 0;

    public GameObject arrowIn;
    public GameObject arrowOut;

    public GameObject sprLose;
    public GameObject sprWin;

    public UILabel labelId;
    public UISprite[] sprClass;
    public UILabel[] labelLv;
    public GameObject[] awakening;
    public GameObject[] superAwakening;
    public UILabel labelTime;
    public UILabel labelPoint;
    public UILabel labelPointTotal;

    public string[] characterName;

    private PopupTeamArenaRecord parent;

    private Color[] colors;

    private void Awake()
    {
        // Index 0 (red) is used for point changes of zero or less and index 1 (green) for gains;
        // Awake must run before SetData reads them.
        colors = new Color[2];
        colors[0] = Color.red;
        colors[1] = new Color(30f/256f, 141f/256f, 0f);
    }
    
	public void SetData( TeamArenaWarLogListModel.TeamAreanWarLogInfo info , PopupTeamArenaRecord _parent )
	{
		parent = _parent;

		// A log type of 0 shows the outgoing arrow, and any other value shows the incoming one.
		bool isOut = info.type == 0;
		arrowIn.SetActive( !isOut );
		arrowOut.SetActive( isOut );

		sprLose.SetActive( !info.isWin );
		sprWin.SetActive( info.isWin );

		labelId.text = info.characterName;

		TimeSpan period = TimeUtil.GetPeriod( info.logTime );
		// Hours are truncated and made positive, so a period of -5.7 hours shows 5.
		int hour = Math.Abs( (int) period.TotalHours );
		labelTime.text = string.Format( Locale.Locale.Localize("UI.ArenaMode.RecordTime"),  hour.ToString() );

		labelId.text = info.characterName;
		characterName = new string[3];
		characterName[0] = info.characterName;
		characterName[1] = info.characterName1;
		characterName[2] = info.characterName2;

		// The numeric class type is cast to ClassData.ClassType, and its enum name is the key into
		// ClassInfo.
		ClassData class_0 = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[ ((ClassData.ClassType)info.classType).ToString()] ;
		sprClass[0].spriteName = class_0.friendSpriteName;
		awakening[0].SetActive( info.classType >= 100 && info.classType < 200 );
		superAwakening[0].SetActive( info.classType >= 200 );
		labelLv[0].text = info.level.ToString();

		ClassData class_1 = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[ ((ClassData.ClassType)info.classType1).ToString()] ;
		sprClass[1].spriteName = class_1.friendSpriteName;
		awakening[1].SetActive( info.classType1 >= 100 && info.classType1 < 200 );
		superAwakening[1].SetActive( info.classType1 >= 200 );
		labelLv[1].text = info.level1.ToString();

		ClassData class_2 = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[ ((ClassData.ClassType)info.classType2).ToString()] ;
		sprClass[2].spriteName = class_2.friendSpriteName;
		awakening[2].SetActive( info.classType2 >= 100 && info.classType2 < 200 );
		superAwakening[2].SetActive( info.classType2 >= 200 );
		labelLv[2].text = info.level2.ToString();

		labelPoint.color = info.updatePoint > 0 ? colors[1] : colors[0];
		labelPoint.text = string.Format(Locale.Locale.Localize("UI.ArenaMode.RecordWinPoint"), info.updatePoint );
	}
	
	public void OnClickShowInfo( GameObject go )
	{
		// Everything after the object's first character is read as a 1-based slot number, so a
		// name like c2 picks characterName[1]; SetData must have run first.
		parent.ShowDetailInfo(characterName[int.Parse(go.name.Substring(1)) - 1]);
	}
}
