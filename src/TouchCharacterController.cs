/// <summary>
/// Plays the current character class's lobby voice and a random lobby animation when this object is
/// pressed. When that animation ends, it returns the target model to the NormalStand clip. Setting
/// target caches its Animation component, which every clip call goes through. delay holds the voice
/// length and blocks new presses until Update counts it below zero. aniDelay counts down the chosen
/// clip's length and starts the idle clip when it crosses zero.
/// </summary>
public class TouchCharacterController : UnityEngine.MonoBehaviour {
    private UnityEngine.Animation ani;
    private UnityEngine.Transform _target;
    private StaticData.ClassData classData;
    private float delay = -1f;
    private float aniDelay = -1f;
    public TouchCharacterController() {
    }
    private static readonly string IDLE_CLIP_NAME = "NormalStand";
    public UnityEngine.Transform target {
        get {
            return _target;
        }
        set {
            _target = value;
            ani = target.gameObject.GetComponent<UnityEngine.Animation>();
        }
    }
    private void PlaySound() {
        UISoundController sound = base.gameObject.GetComponent<UISoundController>();
        if (!(bool)(UnityEngine.Object)sound) {
            sound = base.gameObject.AddComponent<UISoundController>();
        }
        sound.prefabName = classData != null ? classData.LobbyVoice : null;
        sound.Play();
        delay = sound.soundLength;
    }
    private void PlayIdle() {
        if (ani != null) {
            ani.Play(IDLE_CLIP_NAME);
        }
    }
    private void PlayAni() {
        if (ani != null) {
            // Random.Range with int arguments excludes the upper bound, so the index runs from 0
            // to Count - 1. A null or empty list plays nothing and leaves aniDelay unchanged.
            string clipName = classData.LobbyAnimation == null || classData.LobbyAnimation.Count == 0 ? null : classData.LobbyAnimation[UnityEngine.Random.Range(0, classData.LobbyAnimation.Count)];
            if (clipName == null) {
                return;
            }
            ani.Play(clipName);
            aniDelay = ani.GetClip(clipName).length;
        }
    }
    private void OnPress(bool pressed) {
        if (pressed && delay < 0f) {
            if (classData == null) {
                // Class data is looked up on the first press only, and later presses reuse it.
                classData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classType.ToString()];
            }
            PlaySound();
            PlayAni();
        }
    }
    private void Update() {
        // delay starts at -1, so the first press is accepted. It keeps falling every frame, and a
        // new press is accepted once the last voice length has run out.
        delay -= UnityEngine.Time.deltaTime;
        if (aniDelay > 0f) {
            aniDelay -= UnityEngine.Time.deltaTime;
            if (aniDelay < 0f) {
                PlayIdle();
            }
        }
    }
}
