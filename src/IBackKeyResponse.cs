/// <summary>
/// Contract for back-key handling, with separate members to push onto the stack, remove from it and
/// respond.
/// </summary>
public interface IBackKeyResponse
{
	void PushStack();
	void RemoveStack();
	void BackKeyResponse();
}
