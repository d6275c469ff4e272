/// <summary>
/// Single-query contract that reports as a bool whether a ticket is available.
/// </summary>
public interface ITicketAvailable
{
	bool IsTicketAvailable();
}
