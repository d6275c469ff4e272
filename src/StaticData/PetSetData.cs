/*
 * Defines pet sets. Each set has an Id, a localized name, the pets it needs with their minimum
 * enhance levels, and a set status. IsExistingPet checks one required pet against the inventory.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	[Serializable]
	public class PetSetData
	{
		[XmlArray("PetSetDataList")]
		public List<PetSet> PetSetDataList;
	}

	[Serializable]
	public class PetSet
	{
		[Serializable]
		public class Pet
		{
			[XmlAttribute("Id")]
			public string PetId;
			public int EnhanceLevel;

			public bool IsExistingPet()
			{
				if (!SingletonMonoBehaviour<InventoryManager>.Instance.GetAllPetList().IsNullOrEmpty())
				{
					foreach (var item in SingletonMonoBehaviour<InventoryManager>.Instance.GetAllPetList())
					{
						// Matches on Id with an enhance level at least the required one, so a pet
						// at level 5 meets a requirement of 3. The method returns false if no
						// inventory pet matches.
						if (item.itemData.Id == this.PetId && item.enhanceLevel >= this.EnhanceLevel)
						{
							return true;
						}
					}
				}
				return false;
			}
		}
		
		[XmlAttribute("Id")]
		public string Id;
		public Locale.Locale Name;
		[XmlArray("PetList")]
		public List<Pet> PetList;
		public ClassData.Status SetStatus;
	}
}
