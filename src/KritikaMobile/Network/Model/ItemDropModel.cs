/*
 * Drop lists split into normal, champion, boss, epboss and event groups, each starting as an empty
 * list so a freshly built instance has no null lists.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 아이템 드랍 리스트
    /// </summary>
    [Serializable]
    public class ItemDropModel
    {
        public List<ItemModel> normalDropItemList = new List<ItemModel>();
        public List<ItemModel> championDropItemList = new List<ItemModel>();
        public List<ItemModel> bossDropItemList = new List<ItemModel>();
        public List<ItemModel> epbossDropItemList = new List<ItemModel>();
        public List<ItemModel> eventDropItemList = new List<ItemModel>();
    }
}
