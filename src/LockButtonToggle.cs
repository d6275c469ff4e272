/*
 * Shows one of two sprites for a lock state: sprOn is active when isOn is false, and sprOff when
 * it is true. The state is applied on Start and on each SetState.
 */
using UnityEngine;

public class LockButtonToggle : MonoBehaviour {

  [SerializeField]
  GameObject sprOff;
  [SerializeField]
  GameObject sprOn;

  bool isOn;

  // Use this for initialization
  void Start() {
    applyState();
  }

  public void SetState(bool isOn) {
    this.isOn = isOn;
    applyState();
  }

  void applyState() {
    sprOn.SetActive(!isOn);
    sprOff.SetActive(isOn);
  }

}
