/*
 * Plays the title-screen logo sequence. Start hides both swords and the logo and picks the logo
 * sprite by network region. StartAnimation waits a second, plays the logo sound and slides the
 * swords in from opposite sides. When the right sword's slide ends, ShowTitle shows the logo
 * shrinking from triple size while the swords settle down from 1.2, and when the logo's scale
 * tween ends AnimationFinished destroys the scale tweens. Each stage adds its tweens as
 * components, and a later stage destroys them, so GetComponent finds only the current run's tween.
 */
using UnityEngine;
using System.Collections;
using KritikaMobile.Network;

public class UITitleAnimation : MonoBehaviour
{
    public GameObject leftSword;
    public GameObject rightSword;
    public GameObject main;
    public GameObject loginBtn;

    static float TweenPosTime = 0.3f;
    static float TweenScaleTime = 0.4f;

    public void StartAnimation()
    {
        StartCoroutine(this.StartAnimationDelay());
    }

    IEnumerator StartAnimationDelay()
    {
        this.main.SetActive(false);
        this.leftSword.SetActive(false);
        this.rightSword.SetActive(false);

        yield return new WaitForSeconds(1f);

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySfx("Sound/KRITIKA_Mobile_Logo", 1f);

        this.leftSword.SetActive(true);
        this.rightSword.SetActive(true);

        // The sword's current local position is taken as its resting place, so a run must start
        // with both swords at rest. Each sword starts 1000 units further out on its own side.
        Vector3 toPos = this.leftSword.transform.localPosition;
        Vector3 fromPos = new Vector3(toPos.x - 1000f, toPos.y, toPos.z);

        TweenPosition tLeft = this.leftSword.AddComponent<TweenPosition>();
        tLeft.from = fromPos;
        tLeft.to = toPos;
        tLeft.duration = TweenPosTime;
        tLeft.method = UITweener.Method.EaseIn;
        tLeft.Play(true);

        TweenPosition tRight = this.rightSword.AddComponent<TweenPosition>();
        toPos = this.rightSword.transform.localPosition;
        fromPos = new Vector3(toPos.x + 1000f, toPos.y, toPos.z);
        tRight.from = fromPos;
        tRight.to = toPos;
        tRight.duration = TweenPosTime;
        tRight.method = UITweener.Method.EaseIn;
        tRight.Play(true);

        // Only the right tween triggers ShowTitle. Both tweens share the 0.3 second duration and
        // start together, so the left one ends at the same time.
        tRight.AddOnFinished(new EventDelegate.Callback(this.ShowTitle));
    }

    void ShowTitle()
    {
        Destroy(this.leftSword.GetComponent<TweenPosition>());
        Destroy(this.rightSword.GetComponent<TweenPosition>());

        this.main.SetActive(true);

        TweenScale tweenScale = this.main.AddComponent<TweenScale>();
        tweenScale.from = new Vector3(3f, 3f, 3f);
        tweenScale.to = Vector3.one;
        tweenScale.duration = TweenScaleTime;
        tweenScale.method = UITweener.Method.BounceIn;
        tweenScale.Play(true);

        tweenScale.AddOnFinished(new EventDelegate.Callback(this.AnimationFinished));

        TweenScale tLeft = this.leftSword.AddComponent<TweenScale>();
        tLeft.from = new Vector3(1.2f, 1.2f, 1.2f);
        tLeft.to = Vector3.one;
        tLeft.duration = TweenScaleTime;
        tLeft.method = UITweener.Method.BounceIn;
        tLeft.Play(true);

        TweenScale tRight = this.rightSword.AddComponent<TweenScale>();
        tRight.from = new Vector3(1.2f, 1.2f, 1.2f);
        tRight.to = Vector3.one;
        tRight.duration = TweenScaleTime;
        tRight.method = UITweener.Method.BounceIn;
        tRight.Play(true);
    }

    void AnimationFinished()
    {
        Destroy(this.rightSword.GetComponent<TweenScale>());
        Destroy(this.leftSword.GetComponent<TweenScale>());
        Destroy(this.main.GetComponent<TweenScale>());
    }

    /// <summary>
    /// Restarts the sequence after a one-second pause, which adds to the one-second wait inside
    /// StartAnimationDelay.
    /// </summary>
    IEnumerator ReStartAnimation()
    {
        yield return new WaitForSeconds(1f);

        this.StartAnimation();
    }

	void Start()
	{
        leftSword.SetActive(false);
        rightSword.SetActive(false);
        main.SetActive(false);
        // MakePixelPerfect runs after the sprite name is set, so the logo's size follows the
        // chosen image.
        main.GetComponent<UISprite>().spriteName = (NetworkManager.Instance.GetRegion() == "cn_1") ? "kritika_bi_tencent" : "kritika_bi";
        main.GetComponent<UISprite>().MakePixelPerfect();
    }

	void Update()
	{
	}
}
