/// <summary>
/// Two-method contract for paging left or right, with no page index passed.
/// </summary>
public interface IChangePage
{
	void ChangePageLeft();
	void ChangePageRight();
}
