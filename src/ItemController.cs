/*
 * When an object tagged Player enters the trigger, removes any model instance, reports the pickup
 * to ItemManager, then destroys this pickup.
 */
using UnityEngine;

public class ItemController : MonoBehaviour
{
    public Item item;
    GameObject modelInstance;

	void OnTriggerEnter(Collider who)
    {
        if (who.tag == "Player")
        {
		if(modelInstance != null)
		{
	            Destroy(modelInstance);
		}
			SingletonMonoBehaviour<ItemManager>.Instance.ItemAcquired(this.gameObject, item);
            Destroy(gameObject);
        }
    }

    public void Init(Item _item, Vector3 pos)
    {
        item = _item;
    }
}
