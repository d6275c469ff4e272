/// <summary>
/// Plain data holder: two ids, a count, a level and a used flag.
/// </summary>
public class BuffItem
{
	public string BuffItemId;
	
	public int    Count;
	
	public string BuffId;
	
	public int 	  BuffLevel;
	
	public bool   UsedBefore;
}
