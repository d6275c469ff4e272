using UnityEngine;

/// <summary>
/// Netwoking 지연 상태 체크하는 객체―세 단계로 나누어 지연 주기를 측정합니다.
/// </summary>

public class NetworkDelay
{
    /// <summary>
    /// Throttles repeated requests by stepping from 0 up to 3. Step 0 has no wait, and every later
    /// step waits 1500 ms.
    /// </summary>
    private const int MinStep = 0;
    private const int MaxStep = 3;

    private int step = 0;
    private long lastCheckDt = 0;
    /// <summary>
    /// Indexed by step, so it needs MaxStep + 1 entries.
    /// </summary>
    private readonly long[] DelayArray = new long[4] { 0, 1500, 1500,     1500 };

    public int currentStep
    {
        get { return step; }
    }

    /// <summary>
    /// 다음 단계를 반영합니다.
    /// </summary>
    /// <returns>단계가 정상적으로 넘어간 경우 true를, 아직 지연중인 경우는 false를 반환합니다.</returns>
    public bool Next()
    {
        // While the wait is still running, the step and timestamp stay unchanged.
        if (IsInDelay())
        {
            return false;
        }
        else
        {
            Increase();

            // The stamp is taken after the step rises, so the new step's delay counts from now.
            this.lastCheckDt = TimeUtil.GetCurrentUnixTime();

            return true;
        }
    }

    private void Increase()
    {
        // Clamped, so calls past step 3 keep the last delay and never index out of range.
        step = Mathf.Min(step + 1, MaxStep);
    }

    /// <summary>
    /// 현재 지연 주기를 반환합니다.
    /// </summary>
    /// <returns>지연 주기</returns>
    public long CurrentDelay()
    {
        // Remaining wait is the step delay minus the elapsed time. For example, at step 1 with 400
        // elapsed, 1500 - 400 = 1100. Units follow TimeUtil.GetCurrentUnixTime.
        long delay = DelayArray[step] - (TimeUtil.GetCurrentUnixTime() - lastCheckDt);

        // Never negative, and 0 means the caller may proceed.
        return delay < 0 ? 0 : delay;
    }

    /// <summary>
    /// 지연 상태를 초기화합니다.
    /// </summary>
    public void Reset()
    {
        // Resetting to step 0 with a zero stamp makes the next Next() pass right away.
        lastCheckDt = 0;
        step = 0;
    }

    /// <summary>
    /// 네트워킹이 지연중인지 체크합니다.
    /// </summary>
    /// <returns>지연중이면 true를, 그렇지 않은 경우 false를 반환합니다.</returns>
    public bool IsInDelay()
    {
        return CurrentDelay() > 0;
    }
}
