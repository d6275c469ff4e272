/*
 * Builds, once per type, the shared ObjectFormatter that writes ItemData to a StaticDataStream and
 * reads it back. The static constructor puts a new table into the inherited _objectFormatter. It
 * then registers one entry per member, each a name plus a write lambda and a read lambda that both
 * take the stream and the target object. Plain values go through the stream's Write and Read
 * overloads, localized text through ReadLocale, enums through ReadEnum with a cast, and nested
 * structures through ItemDataStream helpers. Each write lambda and its paired read lambda must
 * agree on the encoding, so changing one side of a pair needs the matching change on the other.
 */
using StaticData.DataStream;

namespace StaticData.Formatter
{
    public class ItemDataFormatter : StaticDataFormatter<ItemData>
    {
        /// <summary>
        /// C# runs this static constructor once, before the first ItemDataFormatter is created or
        /// any of its own static members is used, so the registrations below exist only from that
        /// point on.
        /// </summary>
        static ItemDataFormatter()
        {
            // The field is assigned without an instance, so it is static on the closed generic
            // base StaticDataFormatter<ItemData>: one table serves every ItemDataFormatter, and a
            // fresh instance here means the Add calls below are its whole content.
            _objectFormatter = new ObjectFormatter<ItemData>();

            _objectFormatter.Add("Id", 
                (StaticDataStream s, ItemData o)=>
                {
                    s.Write(o.Id);
                },
                (StaticDataStream s, ItemData o)=>
                {
                    // An out argument writes straight into the member, which C# allows only for a
                    // field and not a property; the same holds for every member read with out or
                    // ref further down.
                    s.Read(out o.Id);
                });
            
            _objectFormatter.Add("Name", 
                (StaticDataStream s, ItemData o)=>
                {
                    s.Write(o.Name);
                },
                (StaticDataStream s, ItemData o)=>
                {
                    // Localized text is read with ReadLocale and assigned through the member,
                    // while the write side above uses the ordinary Write overload picked by the
                    // member's compile-time type.
                    o.Name = s.ReadLocale();
                });
            
            _objectFormatter.Add("Desc", 
                (StaticDataStream s, ItemData o)=>
                {
                    s.Write(o.Desc);
                },
                (StaticDataStream s, ItemData o)=>
                {
                    o.Desc = s.ReadLocale();
                });
            
            _objectFormatter.Add("Desc1", 
                (StaticDataStream s, ItemData o)=>
                {
                    s.Write(o.Desc1);
                },
                (StaticDataStream s, ItemData o)=>
                {
                    s.Read(out o.Desc1);
                });
            
            _objectFormatter.Add("Grade", 
                (StaticDataStream s, ItemData o)=>
                {
                    s.Write(o.Grade);
                },
                (StaticDataStream s, ItemData o)=>
                {
                    // The value from ReadEnum is cast to the member's enum type here;
                    // PriceCategory, InventoryTab and InventorySubTab below follow the same read
                    // pattern.
                    o.Grade = (ItemData.ItemGrade)s.ReadEnum();
                });
            
            _objectFormatter.Add("ItemLevel", 
                (StaticDataStream s, ItemData o)=>
                {
                    s.Write(o.ItemLevel);
                },
                (StaticDataStream s, ItemData o)=>
                {
                    s.Read(out o.ItemLevel);
                });
            
            _objectFormatter.Add("MaxStackCount", 
                (StaticDataStream s, ItemData o)=>
                {
                    s.Write(o.MaxStackCount);
                },
                (StaticDataStream s, ItemData o)=>
                {
                    s.Read(out o.MaxStackCount);
                });
            
            _objectFormatter.Add("MaxPossessionLimit", 
                (StaticDataStream s, ItemData o)=>
                {
                    s.Write(o.MaxPossessionLimit);
                },
                (StaticDataStream s, ItemData o)=>
                {
                    s.Read(out o.MaxPossessionLimit);
                });
            
            _objectFormatter.Add("AtlasPath", 
                (StaticDataStream s, ItemData o)=>
                {
                    s.Write(o.AtlasPath);
                },
                (StaticDataStream s, ItemData o)=>
                {
                    s.Read(out o.AtlasPath);
                });
            
            _objectFormatter.Add("IconPath", 
                (StaticDataStream s, ItemData o)=>
                {
                    s.Write(o.IconPath);
                },
                (StaticDataStream s, ItemData o)=>
                {
                    s.Read(out o.IconPath);
                });
            
            _objectFormatter.Add("AnimationPath", 
                (StaticDataStream s, ItemData o)=>
                {
                    s.Write(o.AnimationPath);
                },
                (StaticDataStream s, ItemData o)=>
                {
                    s.Read(out o.AnimationPath);
                });
            
            _objectFormatter.Add("ItemSkillList", 
                (StaticDataStream s, ItemData o)=>
                {
                    // Overloads of ItemDataStream.Write are chosen at compile time from the static
                    // type of each member, so ItemSkillList, EquipInfo, UsableInfo and
                    // ItemExpireInfo can each be routed to a different encoder.
                    ItemDataStream.Write(s, o.ItemSkillList);
                },
                (StaticDataStream s, ItemData o)=>
                {
                    // Passing the field by ref lets the read helper assign a new value into it
                    // rather than only fill the object already there; for a struct member it also
                    // means the field itself changes, not a copy.
                    ItemDataStream.Read(s, ref o.ItemSkillList);
                });
            
            _objectFormatter.Add("EvolutionGambleBoxId", 
                (StaticDataStream s, ItemData o)=>
                {
                    s.Write(o.EvolutionGambleBoxId);
                },
                (StaticDataStream s, ItemData o)=>
                {
                    s.Read(out o.EvolutionGambleBoxId);
                });
            
            _objectFormatter.Add("PriceCategory", 
                (StaticDataStream s, ItemData o)=>
                {
                    s.Write(o.PriceCategory);
                },
                (StaticDataStream s, ItemData o)=>
                {
                    o.PriceCategory = (ItemData.PriceCategoryType)s.ReadEnum();
                });
            
            _objectFormatter.Add("InventoryTab", 
                (StaticDataStream s, ItemData o)=>
                {
                    s.Write(o.InventoryTab);
                },
                (StaticDataStream s, ItemData o)=>
                {
                    o.InventoryTab = (ItemData.InventoryTabType)s.ReadEnum();
                });
            
            _objectFormatter.Add("InventorySubTab", 
                (StaticDataStream s, ItemData o)=>
                {
                    s.Write(o.InventorySubTab);
                },
                (StaticDataStream s, ItemData o)=>
                {
                    o.InventorySubTab = (ItemData.AccountTicketType)s.ReadEnum();
                });
            
            _objectFormatter.Add("EquipInfo", 
                (StaticDataStream s, ItemData o)=>
                {
                    ItemDataStream.Write(s, o.EquipInfo);
                },
                (StaticDataStream s, ItemData o)=>
                {
                    ItemDataStream.Read(s, ref o.EquipInfo);
                });
            
            _objectFormatter.Add("UsableInfo", 
                (StaticDataStream s, ItemData o)=>
                {
                    ItemDataStream.Write(s, o.UsableInfo);
                },
                (StaticDataStream s, ItemData o)=>
                {
                    ItemDataStream.Read(s, ref o.UsableInfo);
                });
            
            _objectFormatter.Add("ItemExpireInfo", 
                (StaticDataStream s, ItemData o)=>
                {
                    ItemDataStream.Write(s, o.ItemExpireInfo);
                },
                (StaticDataStream s, ItemData o)=>
                {
                    ItemDataStream.Read(s, ref o.ItemExpireInfo);
                });
            
            // Prime is the final registration; a member added to ItemData needs its own Add call
            // here, with both a writer and a reader, to be covered by this table.
            _objectFormatter.Add("Prime", 
                (StaticDataStream s, ItemData o)=>
                {
                    s.Write(o.Prime);
                },
                (StaticDataStream s, ItemData o)=>
                {
                    s.Read(out o.Prime);
                });
        }
    }
}
