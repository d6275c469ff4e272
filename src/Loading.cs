/*
 * Shows a single shared loading overlay loaded from Resources, parented under the object named
 * Root Panel and reset to unit scale at the local origin. The static obj keeps the instance across
 * calls: Show creates it once, StartLoading or ShowMessage activate it, and EndLoading deactivates
 * it. OnEnable and OnDisable mirror that state into DontDestroyOnLoadManager.isLoading. While the
 * overlay is active, Update spins the gauge.
 */
using UnityEngine;

using Locale;

public class Loading : MonoBehaviour {
  public UISprite gauge;

  public UILabel label;
  private int rotate = 0;

  private void OnEnable() {
    SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.isLoading = true;
  }

  private void OnDisable() {
    SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.isLoading = false;
  }

  /// <summary>
  /// Created on the first Show and reused afterwards; until then ShowMessage and EndLoading do
  /// nothing.
  /// </summary>
  private static GameObject obj;

  private static void Show() {
    //--------------------------------------
    // instantiate
    //--------------------------------------
    if (obj == null) {
      obj = Instantiate(Resources.Load("UI/Loading")) as GameObject;
    }

    //--------------------------------------
    // enable
    //--------------------------------------
    if (obj.activeSelf == false) {
      obj.GetComponent<Loading>().StartDelay();
    }

    //--------------------------------------
    // parent
    //--------------------------------------
    var parentName = "Root Panel";
    if (string.IsNullOrEmpty(parentName) == false) {

      var parentObj = GameObject.Find(parentName);
      if (parentObj != null) {
        obj.transform.parent = parentObj.transform;
      }
    }

    //--------------------------------------
    // transform
    //--------------------------------------
    obj.transform.localScale = Vector3.one;
    obj.transform.localPosition = new Vector3(0f, 0f, 0f);
  }

  public static void StartLoading(bool isShowText) {
    // In the patch scene, both StartLoading overloads return without creating or showing anything.
    // ShowPatchLoading calls Show directly instead.
    if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_PATCH) {
      return;
    }

    Show();

    if (isShowText) {
      ShowMessage("UI.Loading.Text");
    } else {
      // Without text, only the label is hidden; Show has already activated the overlay.
      if (obj.GetComponent<Loading>().label != null)
        obj.GetComponent<Loading>().label.gameObject.SetActive(false);
    }
  }

  public static void StartLoading(string massage) {
    if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_PATCH) {
      return;
    }

    Show();
    ShowMessage(massage);
  }

  public static void ShowMessage(string msg) {
    if (obj != null) {
      if (obj.activeSelf == false) {
        obj.SetActive(true);
      }

      var loadingCmp = obj.GetComponent<Loading>();
      if (loadingCmp != null && loadingCmp.label != null) {
        loadingCmp.label.text = Locale.Locale.Localize(msg);
        loadingCmp.label.gameObject.SetActive(true);
      }
    }
  }

  public static void EndLoading() {
    if (obj != null) {
      obj.SetActive(false);
    }
  }

  public static void ShowPatchLoading() {
    Show();
  }

  public void StartDelay() {
    gameObject.SetActive(true);
  }

  private void Update() {

    if (this.gameObject.activeSelf == false) {
      return;
    }

    var angle = new Vector3(0, 0, -1);
    // Rotates the gauge 300 degrees per second around the world origin, about the negative z axis.
    gauge.gameObject.transform.RotateAround(Vector3.zero, angle, 300 * Time.deltaTime);
  }
}
