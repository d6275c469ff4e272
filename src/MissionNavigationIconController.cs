/*
 * Shows at most one mission navigation badge, based on whether any listed daily, awaken or super
 * awaken mission id is enabled in MissionNavigationMananger. SetIcon resets all badges, ORs in a
 * flag for each category with an enabled id, then maps the combined flags to a single badge. Each
 * enabled instance sits in the manager's iconList between OnEnable and OnDisable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionNavigationIconController : MonoBehaviour {
  public GameObject DailyIcon;
  public GameObject AwakenIcon;
  public GameObject SuperAwakenIcon;
  public GameObject DailyAwakenIcon;
  public GameObject DailySuperAwakenIcon;

  [HideInInspector]
  public IconType type;

  public List<string> dailyId = new List<string>();
  public List<string> awakenId = new List<string>();
  public List<string> superAwakenId = new List<string>();

  [FlagsAttribute]
  public enum IconType {
    NONE = 0,
    DAILY = 1 << 0,
    AWAKEN = 1 << 1,
    SUPER_AWAKEN = 1 << 2
  };

  /// <summary>
  /// Hides every icon, SuperAwakenIcon included, and clears the type.
  /// </summary>
  public void Init() {
    AwakenIcon.SetActive(false);
    SuperAwakenIcon.SetActive(false);
    DailyIcon.SetActive(false);
    DailyAwakenIcon.SetActive(false);
    DailySuperAwakenIcon.SetActive(false);
    type = IconType.NONE;
  }

  public virtual void SetIcon() {
    Init();

    if (dailyId != null && dailyId.Count > 0) {
      foreach (var id in dailyId) {
        if (SingletonMonoBehaviour<MissionNavigationMananger>.Instance.IsEnable(id)) {
          type |= IconType.DAILY;
        }
      }
    }

    // Awaken ids count only while AwakeningManager.nextMissionStart is zero or less. Super awaken
    // ids depend on superAwakenNextMissionStart in the same way.
    if (SingletonMonoBehaviour<AwakeningManager>.Instance.nextMissionStart <= 0 && awakenId != null && awakenId.Count > 0) {
      foreach (var id in awakenId) {
        if (SingletonMonoBehaviour<MissionNavigationMananger>.Instance.IsEnable(id)) {
          type |= IconType.AWAKEN;
        }
      }
    }

    if (SingletonMonoBehaviour<AwakeningManager>.Instance.superAwakenNextMissionStart <= 0 && superAwakenId != null && superAwakenId.Count > 0) {
      foreach (var id in superAwakenId) {
        if (SingletonMonoBehaviour<MissionNavigationMananger>.Instance.IsEnable(id)) {
          type |= IconType.SUPER_AWAKEN;
        }
      }
    }

    // Super awaken outranks awaken. AWAKEN|SUPER_AWAKEN shows SuperAwakenIcon, and DAILY with
    // SUPER_AWAKEN, with or without AWAKEN, shows DailySuperAwakenIcon. NONE leaves every badge
    // hidden.
    if (type == IconType.DAILY) {
      DailyIcon.SetActive(true);
    }
    else if (type == IconType.AWAKEN) {
      AwakenIcon.SetActive(true);
    }
    else if (type == (IconType.DAILY | IconType.AWAKEN)) {
      DailyAwakenIcon.SetActive(true);
    }
    else if (type == IconType.SUPER_AWAKEN || type == (IconType.AWAKEN | IconType.SUPER_AWAKEN)) {
      SuperAwakenIcon.SetActive(true);
    }
    else if (type == (IconType.DAILY | IconType.SUPER_AWAKEN) || type == (IconType.DAILY | IconType.AWAKEN | IconType.SUPER_AWAKEN)) {
      DailySuperAwakenIcon.SetActive(true);
    }
  }

  void OnEnable() {
    SingletonMonoBehaviour<MissionNavigationMananger>.Instance.iconList.Add(this);
    // Refreshes on each enable, so a reactivated badge reflects the current mission state.
    SetIcon();
  }

  void OnDisable() {
    SingletonMonoBehaviour<MissionNavigationMananger>.Instance.iconList.Remove(this);
  }
}
