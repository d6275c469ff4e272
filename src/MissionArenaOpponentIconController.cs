/*
 * Arena-opponent form of the mission navigation icon. It marks awaken and super awaken missions
 * that match the opponent's class and never shows a daily badge. Update re-runs SetIcon until a
 * class is known, and again whenever the opponent's class changes. In team arena, the badges are
 * only reset.
 */
using UnityEngine;
using StaticData;

public class MissionArenaOpponentIconController : MissionNavigationIconController {
  public ArenaOpponentContents opponent;

  bool isInit = false;
  ClassData.ClassType classType = ClassData.ClassType.None;

  public override void SetIcon() {
    if (opponent.opponentClass == ClassData.ClassType.None) {
      return;
    }

    // isInit and classType are set before the team arena check, so a team arena opponent is not
    // reprocessed every frame.
    isInit = true;
    classType = opponent.opponentClass;
    Init();

    if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.TeamArena)
      return;

    if (awakenId != null && awakenId.Count > 0) {
      foreach (var id in awakenId) {
        // Drops the first 21 characters of each awaken id; the rest must equal the class name,
        // either alone or with Awakening or SuperAwakening appended. Super awaken ids drop 26
        // characters in the same way. Unlike the base class, no nextMissionStart check applies
        // here.
        if (opponent.opponentClass.ToString() == id.Substring(21) ||
          opponent.opponentClass.ToString() == id.Substring(21) + "Awakening" ||
          opponent.opponentClass.ToString() == id.Substring(21) + "SuperAwakening") {
          if (SingletonMonoBehaviour<MissionNavigationMananger>.Instance.IsEnable(id)) {
            type |= IconType.AWAKEN;
          }
        }
      }
    }

    if (superAwakenId != null && superAwakenId.Count > 0) {
      foreach (var id in superAwakenId) {
        if (opponent.opponentClass.ToString() == id.Substring(26) ||
          opponent.opponentClass.ToString() == id.Substring(26) + "Awakening" ||
          opponent.opponentClass.ToString() == id.Substring(26) + "SuperAwakening") {
          if (SingletonMonoBehaviour<MissionNavigationMananger>.Instance.IsEnable(id)) {
            type |= IconType.SUPER_AWAKEN;
          }
        }
      }
    }

    if (type == IconType.AWAKEN) {
      AwakenIcon.SetActive(true);
    }
    else if (type == IconType.SUPER_AWAKEN || type == (IconType.AWAKEN | IconType.SUPER_AWAKEN)) {
      SuperAwakenIcon.SetActive(true);
    }
  }

  void Update() {
    // While opponentClass is None, SetIcon returns before isInit is set, so it is retried every
    // frame.
    if (classType != ClassData.ClassType.None && classType != opponent.opponentClass) {
      isInit = false;
    }

    if (!isInit) {
      SetIcon();
    }
  }

  /// <summary>
  /// Only registers with the manager; the first SetIcon comes from Update.
  /// </summary>
  void OnEnable() {
    SingletonMonoBehaviour<MissionNavigationMananger>.Instance.iconList.Add(this);
  }

  void OnDisable() {
    SingletonMonoBehaviour<MissionNavigationMananger>.Instance.iconList.Remove(this);
  }
}
