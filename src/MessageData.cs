/*
 * Carries message arguments in one of two forms: a Hashtable built from alternating key/value
 * arguments by Data, or a positional array stored by DataArray. Each factory fills only its own
 * field, so Get, Add and Set need a Data instance. On a Data instance the indexer returns null.
 */
using System.Collections;

public class MessageData
{
    private Hashtable table;
    private object[] argumentArray;

    private MessageData()
    {

    }

    public static MessageData Data(params object[] args)
    {
        MessageData data = new MessageData();
        data.table = Hash(args);
        return data;
    }

    public static MessageData DataArray(params object[] args)
    {
        MessageData data = new MessageData();
        data.argumentArray = args;
        return data;
    }

    public Hashtable ToHashTable()
    {
        return table;
    }

    /// <summary>
    /// Returns null for Data instances and throws for an index outside the array.
    /// </summary>
    public object this[int index]
    {
        get
        {
            if (argumentArray == null)
                return null;
            if (index < 0 || index >= argumentArray.Length)
                throw new System.IndexOutOfRangeException();
            return argumentArray[index];
        }
    }

    /// <summary>
    /// Returns null both for a missing key and for a stored null value.
    /// </summary>
    public object Get(object key)
    {
        if (table.Contains(key))
        {
            return table[key];
        }

        return null;
    }

    public void Add(string key, object value)
    {
        // Hashtable.Add throws on a duplicate key, whereas Set overwrites.
        table.Add(key, value);
    }

    public void Set(string key, object value)
    {
        table[key] = value;
    }

    /// <summary>
    /// A null or odd-length argument list quietly yields an empty table, e.g. ("a", 1, "b"). A
    /// duplicate or null key throws from Hashtable.Add.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        if (args == null || args.Length % 2 != 0)
        {
            return new Hashtable();
        }
        else
        {
            Hashtable hashTable = new Hashtable(args.Length / 2);
            for (int i = 0; i < args.Length - 1; i += 2)
            {
                hashTable.Add(args[i], args[i + 1]);
            }

            return hashTable;
        }
    }
}
