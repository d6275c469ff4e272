namespace StaticData
{
	/// <summary>
	/// Marks a static database that can load its records on demand.
	/// </summary>
	public interface IStaticDatabase
	{
	}
}
