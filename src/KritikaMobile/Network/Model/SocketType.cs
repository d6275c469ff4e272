namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 장비에 박힌 보석의 종류 (None: 없음, Opal: 오팔)
    /// </summary>
    public enum SocketType
    {
        None,
        Opal,
    }
}
