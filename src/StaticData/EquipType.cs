namespace StaticData
{
	/// <summary>
	/// 다른 캐릭터 정보를 받을 때 어떤 장비 세트로 볼지. CURRENT 는 그 캐릭터가 지금 장착한 그대로이고,
	/// 모드별 펫 장착 세트 (PetInventoryController.PetEquipType, 0 이상) 와 겹치지 않게 음수다.
	/// </summary>
	public enum EquipType
	{
		CURRENT = -1,
	}
}
