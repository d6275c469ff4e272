/// <summary>
/// Single-callback contract that receives the new action id first and the previous action id
/// second.
/// </summary>
public interface IActionChanged
{
	void ActionChanged(string actionId, string prevActionId);
}
