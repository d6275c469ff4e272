namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 캐릭터 순서 슬롯 (CharacterOrderModel.order, CharInfo.order 값). 0은 슬롯 없음, 1은 메인, 2~4는 서포트.
    /// </summary>
    public enum CharacterOrder
    {
        None = 0,
        Main = 1,
        Sub1 = 2,
        Sub2 = 3,
        Sub3 = 4,
    }
}
