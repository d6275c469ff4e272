/*
 * Picks one loading-screen tip prefab at random by weight, or the team arena image, and
 * instantiates it as a child of this object. Each instance is tracked so that earlier ones are
 * destroyed before a new one is shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingPageImageLoad : MonoBehaviour {
  /// <summary>
  /// Each entry is a Resources path and its weight, stored as an invariant-culture string; the
  /// weights add up to 1.00.
  /// </summary>
  public static string[][] prefabs = new string[][] {
    new string[]{ "UI/Loading/Loading_WeaponEffect", "0.08" },
    new string[]{ "UI/Loading/Loading_MonsterWave", "0.08" },
    new string[]{ "UI/Loading/Loading_EnhanceChange", "0.08" },
    new string[]{ "UI/Loading/Loading_CharacterNew", "0.20" },
    new string[]{ "UI/Loading/Loading_Meteor", "0.08" },
    new string[]{ "UI/Loading/Loading_Guild", "0.08" },
    new string[]{ "UI/Loading/Loading_Avatar", "0.15" },
    new string[]{ "UI/Loading/Loading_MaoTip", "0.15" },
    new string[]{ "UI/Loading/Loading_VIP", "0.10" },
  };

  private List<GameObject> ImageTipData = new List<GameObject>();

  public bool isArena;

  public void OnSetImage() {
    var rand = Random.Range(0f, 1f);
    OnResetImage();
    float rate = 0f;
    // Walks the cumulative weights until they reach the roll. A roll of 0.30 passes 0.08, 0.16 and
    // 0.24, then stops at 0.44 and picks Loading_CharacterNew.
    for( int i = 0; i < prefabs.GetLength(0); i++ ) {
      rate += float.Parse(prefabs[i][1], System.Globalization.CultureInfo.InvariantCulture);
      if (rand <= rate) {
        SetImage(prefabs[i][0]);
        return;
      }
    }
  }

  public void OnSetTeamArena() {
    // isArena makes the team arena image load only once per instance.
    if (isArena)
      return;
    isArena = true;
    OnResetImage();
    SetImage("UI/Loading/Loading_TeamArena");
  }

  private void SetImage(string prefabPath){
    var obj = Instantiate(Resources.Load(prefabPath)) as GameObject;
    obj.transform.parent = this.transform;
    obj.transform.localScale = Vector3.one;
    ImageTipData.Add(obj);
  }

  private void OnResetImage() {
    foreach(var data in ImageTipData) {
      DestroyImmediate(data);
    }
  }
}
