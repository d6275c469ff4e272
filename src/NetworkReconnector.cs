/// <summary>
/// Contract for reconnect pacing, with a long delay value, an in-delay check, Next and Reset.
/// </summary>
public interface NetworkReconnector
{
	long CurrentDelay();
	bool IsInDelay();
	void Reset();
	bool Next();
}
