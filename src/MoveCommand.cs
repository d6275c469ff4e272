/// <summary>
/// move command.
/// </summary>
public class MoveCommand
{
	/// <summary>
	/// run.
	/// </summary>
	public const string Run = "Run";

	/// <summary>
	/// stand
	/// </summary>

	public const string Stand = "Stand";


}
