namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 장비에 새긴 소켓의 종류 (None: 없음). 값은 ItemData.SocketCarvingPart 와 같고 (화면들이 서로 바꿔 읽는다),
    /// 이름은 화면이 글 키로 쓴다 ("UI.Enhance.SocketCarve." + 이름).
    /// </summary>
    public enum SocketType
    {
        None,
        Ruby,
        Emerald,
        Topaz,
        Sapphire,
        Onyx,
        Peridot,
        Amethyst,
        Opal,
    }
}
