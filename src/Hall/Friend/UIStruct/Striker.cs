using System.Collections.Generic;
using KritikaMobile.Network.Model;
using StaticData;

namespace Hall.Friend.UIStruct
{
	/// <summary>
	/// 스테이지에 불러 쓰는 도우미 캐릭터 한 명. 친구 정보(FriendModel)에서 만들며, 장비 목록에서
	/// 보일 메쉬(의상, 무기, 장신구 이펙트)와 무기 강화 수치를 뽑아 둔다.
	/// </summary>
	public class Striker
	{
		public enum StrikerType
		{
			FRIEND,
			ACCOUNT,
			NPC,
		}

		public string Id;
		public string Name;
		public StrikerType Type;
		public int level;
		public int power;
		// 다시 부를 수 있을 때까지 남은 시간 (ms). 0 이면 바로 쓸 수 있다.
		public long remainTime;
		public ClassData.ClassType classType;
		public List<Common.Equipment> equipments;
		public List<CharInfo.Skill> skillList;
		public string bodyMesh;
		public string weaponMesh;
		public string accessoryMesh;
		public int weaponEnhanceLevel;
		public FriendModel source;

		public Striker(FriendModel model)
		{
			source = model;
			Id = model.id;
			Name = model.name;
			Type = StrikerType.FRIEND;
			level = model.level;
			power = model.power;
			remainTime = 0;
			classType = model.classType;
			equipments = model.equipments != null ? model.equipments : new List<Common.Equipment>();
			skillList = model.skillList != null ? model.skillList : new List<CharInfo.Skill>();

			SetMeshes();
		}

		private void SetMeshes()
		{
			bodyMesh = string.Empty;
			weaponMesh = string.Empty;
			accessoryMesh = string.Empty;
			weaponEnhanceLevel = 0;

			foreach (Common.Equipment equipment in equipments)
			{
				if (!SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo.ContainKey(equipment.itemId))
					continue;
				ItemData item = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[equipment.itemId];
				if (item.EquipInfo == null)
					continue;

				switch (item.EquipInfo.Part)
				{
				case ItemData.Equip.PartType.AVATAR_WEAPON:
					weaponMesh = item.EquipInfo.MeshPath;
					break;
				case ItemData.Equip.PartType.WEAPON:
					// 아바타 무기가 있으면 그 모양을 쓰고, 강화 수치는 실제 무기의 것이다.
					if (string.IsNullOrEmpty(weaponMesh))
						weaponMesh = item.EquipInfo.MeshPath;
					weaponEnhanceLevel = equipment.enhanceLevel;
					break;
				case ItemData.Equip.PartType.AVATAR_BODY:
					bodyMesh = item.EquipInfo.MeshPath;
					break;
				case ItemData.Equip.PartType.AVATAR_ACCESSORY:
					accessoryMesh = item.EquipInfo.EffectPath;
					break;
				}
			}

			ClassData classData = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[classType.ToString()];
			if (classData != null)
			{
				if (string.IsNullOrEmpty(weaponMesh))
					weaponMesh = classData.GetDefaultWeaponMeshPath(false);
				if (string.IsNullOrEmpty(bodyMesh))
					bodyMesh = classData.GetDefaultMeshPath(false);
			}
		}
	}
}
