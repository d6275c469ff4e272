/// <summary>
/// Holds a unique id and a count, both set by the constructor.
/// </summary>
public class ConsumedItemToServer
{
    public long UniqueId;
    public int Count;
    public ConsumedItemToServer(long uniqueId, int count)
    {
        this.UniqueId = uniqueId;
        this.Count = count;
    }
}
