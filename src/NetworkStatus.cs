/// <summary>
/// Four states of a network accessibility check, with None as the zero default.
/// </summary>
public enum NetworkStatus
{
	None,
	Checking,
	Accessible,
	NotAccessible
}
