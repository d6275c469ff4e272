namespace KritikaMobile.Network.Model
{
	/// <summary>
	/// 서버의 장착 부위 번호 중 인벤토리 종류를 나타내는 값 (InventoryModel.equipPart, Equipment.equipPart 와 비교한다).
	/// </summary>
	public enum InventoryType
	{
		Pet = (int)StaticData.ItemData.Equip.PartType.PET,
	}
}
