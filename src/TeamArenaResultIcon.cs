/*
 * Sets one icon on a team-arena result screen from ArenaManager's team data. SetIcon shows either
 * the win or the lose objects. It then draws the class sprite, awakening effects and level of the
 * round's member, taken from teamMate for the player and from teamOpponent.teamMembers otherwise.
 * SetDraw draws the member at index 2 of the chosen side and does not touch the win and lose
 * objects.
 */
using System.Collections.Generic;
using SecureTypeForUnity;
using StaticData;
using UnityEngine;
public class TeamArenaResultIcon : MonoBehaviour
{
    public UISprite classIcon;
    public GameObject awakenEffect;
    public GameObject superAwakenEffect;
    public UILabel levelLabel;

    public List<GameObject> winList;
    public List<GameObject> loseList;

    public void SetIcon(bool isWin, bool isPlayer, int round)
    {
        // Both lists are hidden first, and the next two loops set the final state, so an object in
        // both lists ends up matching loseList.
        foreach( GameObject go in winList ){
            go.SetActive(false);
        }

        foreach( GameObject go in loseList ){
            go.SetActive(false);
        }

        foreach( GameObject go in winList ){
            go.SetActive(isWin);
        }

        foreach( GameObject go in loseList ){
            go.SetActive(!isWin);
        }
        if(isPlayer)
        {
            // round is a zero-based index into teamMate and must be within its range.
            classIcon.spriteName = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[round].classTypeString].friendSpriteName;
            awakenEffect.SetActive(SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[round].isAwakened);
            superAwakenEffect.SetActive(SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[round].isSuperAwakened);
            levelLabel.text = "Lv." + SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[round].level.ToString();
        }
        else
        {
            // The opponent's class key comes from classType's string form, while the player side
            // uses classTypeString.
            classIcon.spriteName = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[ SingletonMonoBehaviour<ArenaManager>.Instance.teamOpponent.teamMembers[round].classType.ToString() ].friendSpriteName;
            awakenEffect.SetActive(SingletonMonoBehaviour<ArenaManager>.Instance.teamOpponent.teamMembers[round].isAwakened);
            superAwakenEffect.SetActive(SingletonMonoBehaviour<ArenaManager>.Instance.teamOpponent.teamMembers[round].isSuperAwakened);
            levelLabel.text = "Lv." + SingletonMonoBehaviour<ArenaManager>.Instance.teamOpponent.teamMembers[round].level;

        }
    }

    public void SetDraw(bool isPlayer)
    {
        if (isPlayer)
        {
            // A draw always uses index 2, the third member of each side.
            classIcon.spriteName = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[2].classTypeString].friendSpriteName;
            awakenEffect.SetActive(SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[2].isAwakened);
            superAwakenEffect.SetActive(SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[2].isSuperAwakened);
            levelLabel.text = "Lv." + SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[2].level.ToString();
        }
        else
        {
            classIcon.spriteName = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[SingletonMonoBehaviour<ArenaManager>.Instance.teamOpponent.teamMembers[2].classType.ToString()].friendSpriteName;
            awakenEffect.SetActive(SingletonMonoBehaviour<ArenaManager>.Instance.teamOpponent.teamMembers[2].isAwakened);
            superAwakenEffect.SetActive(SingletonMonoBehaviour<ArenaManager>.Instance.teamOpponent.teamMembers[2].isSuperAwakened);
            levelLabel.text = "Lv." + SingletonMonoBehaviour<ArenaManager>.Instance.teamOpponent.teamMembers[2].level;
        }
    }
}
