/// <summary>
/// Which variation of a popup to open; passed on as the popup's depth offset.
/// </summary>
public enum PopupVariation
{
	None,
}
