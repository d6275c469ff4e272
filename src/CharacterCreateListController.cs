/*
 * Builds the class selection grid on Awake. It instantiates totalCnt buttons from a Resources
 * prefab and initializes one per ClassType value in 0–99, using the class value as the list index.
 * The last button becomes the empty "None" slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterCreateListController : MonoBehaviour
{
    // 클래스 타입 숫자 수정시 totalCnt와 characCnt를 설정해줄것.
    int totalCnt = 12;
    int characCnt = 11;

	List<CharacterCreateSelectButton> CharacterCreateSelectButtonList = new List<CharacterCreateSelectButton>();

	void Awake()
	{
		for (int i = 0, maxI = totalCnt; i < maxI; ++i)
		{
			
			GameObject tmpGo = UnityEngine.Object.Instantiate ( UnityEngine.Resources.Load ( "UI/CharacterCreateSelectButton" ) ) as GameObject; 
			CharacterCreateSelectButtonList.Add ( tmpGo.GetComponent<CharacterCreateSelectButton>() );
		}

        foreach (var type in System.Enum.GetValues(typeof(StaticData.ClassData.ClassType)))
		{
            StaticData.ClassData.ClassType cType = (StaticData.ClassData.ClassType)System.Enum.Parse(typeof(StaticData.ClassData.ClassType), type.ToString());
            int classKey = (int)cType;
            // Grid positions run reversed. With characCnt 11, class value 0 goes to slot 10 and
            // value 10 goes to slot 0, which starts toggled on.
            if (classKey >= 0 && classKey < 100)
			{
                CharacterCreateSelectButtonList[classKey].OnInit(type.ToString(), characCnt - classKey - 1);
                if (characCnt - classKey - 1 == 0)
					CharacterCreateSelectButtonList[classKey].GetComponent<UIToggle>().value = true;
			}
		}

		CharacterCreateSelectButtonList[totalCnt-1].OnInit ( "None", totalCnt - 1 );
	}
}
