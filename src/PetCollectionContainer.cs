/*
 * Stores pet collection entries keyed by item id and ignores null entries, empty ids and ids it
 * already holds. Entries arrive singly, from an inventory item, or from a list, and can be looked
 * up, checked for, or copied out as slot data.
 */
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using Lobby.Inventory;

public class PetCollectionContainer
{
    private Dictionary<string, PetCollectionModel> petCollectionDic = new Dictionary<string, PetCollectionModel>();

    public PetCollectionContainer()
    {
    }

    public void AddPetCollection(InventoryModel invenModel)
    {
        if (invenModel == null || string.IsNullOrEmpty(invenModel.itemId))
            return;

        // Only the item id is copied. The new model goes through the checked overload, so a
        // duplicate id is dropped there.
        PetCollectionModel petCollections = new PetCollectionModel();
        petCollections.itemId = invenModel.itemId;

        AddPetCollection(petCollections);
    }

    public void AddPetCollection(PetCollectionModel petCollection)
    {
        if (petCollection == null || string.IsNullOrEmpty(petCollection.itemId))
            return;

        // The first model stored for an id is kept. Later models with the same id are discarded
        // rather than replacing it.
        if (Contains(petCollection.itemId) == false)
        {
            this.petCollectionDic.Add(petCollection.itemId, petCollection);
        }
    }

    public void AddPetCollection(List<PetCollectionModel> list)
    {
        if (list == null)
            return;

        for (int i = 0; i < list.Count; ++i)
        {
            AddPetCollection(list[i]);
        }
    }

    public PetCollectionModel Get(string itemId)
    {
        if (Contains(itemId) == false)
            return null;

        return this.petCollectionDic[itemId];
    }

    public List<SlotData> GetList()
    {
        List<SlotData> petCollectLists = new List<SlotData>();

        // The slot order follows Dictionary enumeration, which the class does not guarantee.
        foreach (var item in this.petCollectionDic.Values)
        {
            petCollectLists.Add(new SlotData(item.itemId));
        }

        return petCollectLists;
    }

    /// <summary>
    /// itemId must not be null, because Dictionary.ContainsKey throws ArgumentNullException on a
    /// null key.
    /// </summary>
    public bool Contains(string itemId)
    {
        return this.petCollectionDic.ContainsKey(itemId);
    }
    
}
