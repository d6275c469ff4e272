/// <summary>
/// Sorts physical and magical rates by a balance value: positive keeps only physical, negative only
/// magical, moving the other rate over when the kept one is zero. Near-zero balance, or an
/// initialised UIExpeditionManager, passes both unchanged.
/// </summary>
public class PtMtModule {
  public bool isPt(float far) {
    return far > float.Epsilon;
  }

  public bool isMt(float far) {
    return far < -float.Epsilon;
  }

  public static void Balance(float far, float _pt, float _mt, out float pt, out float mt) {
    if (SingletonMonoBehaviour<UIExpeditionManager>.IsInit || (-float.Epsilon <= far && far <= float.Epsilon)) {
      pt = _pt;
      mt = _mt;
      return;
    }

    if (far > 0f) {
      if (_pt == 0f) {
        pt = _mt;
        mt = 0f;
      } else {
        pt = _pt;
        mt = 0f;
      }
    } else if (_mt == 0f) {
      mt = _pt;
      pt = 0f;
    } else {
      mt = _mt;
      pt = 0f;
    }
  }
}
