/// <summary>
/// Contract for receiving a GameEvent and for being told, by id, when an event has ended.
/// </summary>
public interface IUIGameEvent
{
	void SetGameEvent(GameEvent gameEvent);
	void GameEventEnded(string id);
}
