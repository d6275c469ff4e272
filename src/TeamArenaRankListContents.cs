/*
 * A team arena ranking row. OnSetRank stores the team model and fills in the rank, the average
 * power and the first character's name. It also sets three class icons and their awakening effects
 * from static class info. Tapping an icon named c1, c2 or c3 requests that character's info from
 * the server and opens it in the rank manager's detail popup.
 */
using UnityEngine;
using SecureTypeForUnity;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using Locale;
using StaticData;
using System.Collections.Generic;

public class TeamArenaRankListContents : RankListContents
{
	public List<UISprite> classIcon;
	public List<GameObject> awakenEffect;
	public List<GameObject> superAwakenEffect;

	public override void OnSetRank(RankTeamModel _data)
	{   
		infoTeamArena = _data;
		
		// The first row of the total-rank tab selects itself when filled.
		if (SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetSelectedTabMenuType() == DetailRankingController.TabMenuType.TotalRank && index == 0) 
		{
            SingletonMonoBehaviour<UIRankManager>.Instance.UI_OnSeletedRankList (this);
        }

        this.OnSetRankIcon(_data.rank);

        // A team with zero points shows rank "0".
        labelRank.text = (_data.point == 0) ? "0" : _data.rank.ToString ();

        // Integer average of the three powers: 1000 + 2000 + 3001 = 6001, divided by 3 gives 2000.
        // "N0" then adds group separators, such as "2,000".
        labelPower.text = ((_data.character1.power + _data.character2.power + _data.character3.power) / 3).ToString ("N0");

        labelCharName.text = _data.character1.name;

		classIcon[0].spriteName = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[infoTeamArena.character1.classType.ToString()].friendSpriteName;
		classIcon[1].spriteName = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[infoTeamArena.character2.classType.ToString()].friendSpriteName;
		classIcon[2].spriteName = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[infoTeamArena.character3.classType.ToString()].friendSpriteName;
		
		// All four button states use the class sprite, so hover or press never swaps the icon.
		for(int i = 0; i < 3; i++)
		{
			classIcon[i].GetComponent<UIButton>().hoverSprite = classIcon[i].spriteName;
			classIcon[i].GetComponent<UIButton>().normalSprite = classIcon[i].spriteName;
			classIcon[i].GetComponent<UIButton>().pressedSprite = classIcon[i].spriteName;
			classIcon[i].GetComponent<UIButton>().disabledSprite = classIcon[i].spriteName;
		}
		
		awakenEffect[0].SetActive(SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[infoTeamArena.character1.classType.ToString()].isAwakened);
		awakenEffect[1].SetActive(SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[infoTeamArena.character2.classType.ToString()].isAwakened);
		awakenEffect[2].SetActive(SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[infoTeamArena.character3.classType.ToString()].isAwakened);
		
		superAwakenEffect[0].SetActive(SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[infoTeamArena.character1.classType.ToString()].isSuperAwakened);
		superAwakenEffect[1].SetActive(SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[infoTeamArena.character2.classType.ToString()].isSuperAwakened);
		superAwakenEffect[2].SetActive(SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[infoTeamArena.character3.classType.ToString()].isSuperAwakened);
	}
	
	public void OnClickPlayerIcon( GameObject go )
	{
		string playerName = string.Empty;
		
		if(go.name == "c1")
		{
			playerName = infoTeamArena.character1.name;
		}
		else if(go.name == "c2")
		{
			playerName = infoTeamArena.character2.name;
		}
		else if(go.name == "c3")
		{
			playerName = infoTeamArena.character3.name;
		}
		
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Common/CharacterInfo", MessageData.Data(new object[]{
			"Name", playerName
		}), OnRecvDetailInfo, OnDetailInfoError);
	}
	
	void OnRecvDetailInfo (string data)
	{
		CharacterInfoModel detailInfo = JsonMapper.ToObject<CharacterInfoModel> (data);
		
		// If the response can't be parsed, the popup stays closed.
		if (detailInfo == null)
			return;

		SingletonMonoBehaviour<UIRankManager>.Instance.popupCharDetailInfo.gameObject.SetActive(true);
		SingletonMonoBehaviour<UIRankManager>.Instance.popupCharDetailInfo.OnSetCharacterStatusInfo(detailInfo);
	}
	
	bool OnDetailInfoError (GeneralErrorModel error)
	{
		return false;
	}
}
