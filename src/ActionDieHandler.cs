/// <summary>
/// Contract for a handler that is asked about actions, by data or by id, and answers with booleans.
/// </summary>
public interface ActionDieHandler
{
	bool Update();
	bool PreprocessAction(StaticData.ActionData action);
	bool AllowState(string actionId);
	bool UpdateAction(string actionId);
	void Reset();
}
