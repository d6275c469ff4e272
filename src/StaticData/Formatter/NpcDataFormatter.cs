/*
 * Builds the shared ObjectFormatter that moves NpcData to and from a StaticDataStream, in the same
 * shape as ItemDataFormatter. A static constructor installs a new table and registers, per member,
 * a name with a write lambda and a read lambda. Plain values use the stream's Write and Read
 * overloads, NpcName is read with ReadString(true), and Rank goes through ReadEnum with a cast.
 * Compound members are delegated to VectorDataStream, ProjectileStream and NpcDataStream helpers.
 * A change to how one side of a pair encodes a member needs the matching change on the other side.
 */
using StaticData.DataStream;

namespace StaticData.Formatter
{
    public class NpcDataFormatter : StaticDataFormatter<NpcData>
    {
        /// <summary>
        /// C# runs this once, before the first NpcDataFormatter is created or one of its own static
        /// members is used; the table is empty of NpcData entries until then.
        /// </summary>
        static NpcDataFormatter()
        {
            // A static field on the closed base StaticDataFormatter<NpcData>, so all
            // NpcDataFormatter instances share this one table, and assigning a new instance makes
            // the Add calls below its full content.
            _objectFormatter = new ObjectFormatter<NpcData>();

            _objectFormatter.Add("Id", 
                (StaticDataStream s, NpcData o)=>
                {
                    s.Write(o.Id);
                },
                (StaticDataStream s, NpcData o)=>
                {
                    s.Read(out o.Id);
                });
            
            _objectFormatter.Add("NpcName", 
                (StaticDataStream s, NpcData o)=>
                {
                    s.Write(o.NpcName);
                },
                (StaticDataStream s, NpcData o)=>
                {
                    // NpcName is assigned from the return value rather than through an out
                    // argument, so it may be a property; the write lambda uses the plain Write
                    // overload for its type.
                    o.NpcName = s.ReadString(true);
                });
            
            _objectFormatter.Add("ModelPath", 
                (StaticDataStream s, NpcData o)=>
                {
                    s.Write(o.ModelPath);
                },
                (StaticDataStream s, NpcData o)=>
                {
                    s.Read(out o.ModelPath);
                });
            
            _objectFormatter.Add("AnimationPath", 
                (StaticDataStream s, NpcData o)=>
                {
                    s.Write(o.AnimationPath);
                },
                (StaticDataStream s, NpcData o)=>
                {
                    s.Read(out o.AnimationPath);
                });
            
            _objectFormatter.Add("Scale", 
                (StaticDataStream s, NpcData o)=>
                {
                    // Scale goes by value to the writer but by ref to the reader, so
                    // VectorDataStream.Read can store a new value in the field; if Scale is a
                    // struct, the ref makes the change land on the field and not on a copy.
                    VectorDataStream.Write(s, o.Scale);
                },
                (StaticDataStream s, NpcData o)=>
                {
                    VectorDataStream.Read(s, ref o.Scale);
                });
            
            _objectFormatter.Add("CollisionShape", 
                (StaticDataStream s, NpcData o)=>
                {
                    // The collision shape is encoded by ProjectileStream rather than
                    // NpcDataStream; the overload is picked from the compile-time type of
                    // CollisionShape.
                    ProjectileStream.Write(s, o.CollisionShape);
                },
                (StaticDataStream s, NpcData o)=>
                {
                    ProjectileStream.Read(s, ref o.CollisionShape);
                });
            
            _objectFormatter.Add("ActionListId", 
                (StaticDataStream s, NpcData o)=>
                {
                    s.Write(o.ActionListId);
                },
                (StaticDataStream s, NpcData o)=>
                {
                    s.Read(out o.ActionListId);
                });
            
            _objectFormatter.Add("Rank", 
                (StaticDataStream s, NpcData o)=>
                {
                    s.Write(o.Rank);
                },
                (StaticDataStream s, NpcData o)=>
                {
                    // The value from ReadEnum is cast to NpcData.NPCRankType before it is stored.
                    o.Rank = (NpcData.NPCRankType)s.ReadEnum();
                });
            
            _objectFormatter.Add("PhysicalRate", 
                (StaticDataStream s, NpcData o)=>
                {
                    s.Write(o.PhysicalRate);
                },
                (StaticDataStream s, NpcData o)=>
                {
                    s.Read(out o.PhysicalRate);
                });
            
            _objectFormatter.Add("MagicalRate", 
                (StaticDataStream s, NpcData o)=>
                {
                    s.Write(o.MagicalRate);
                },
                (StaticDataStream s, NpcData o)=>
                {
                    s.Read(out o.MagicalRate);
                });
            
            _objectFormatter.Add("DefaultActionId", 
                (StaticDataStream s, NpcData o)=>
                {
                    s.Write(o.DefaultActionId);
                },
                (StaticDataStream s, NpcData o)=>
                {
                    s.Read(out o.DefaultActionId);
                });
            
            _objectFormatter.Add("Sight", 
                (StaticDataStream s, NpcData o)=>
                {
                    s.Write(o.Sight);
                },
                (StaticDataStream s, NpcData o)=>
                {
                    s.Read(out o.Sight);
                });
            
            _objectFormatter.Add("AiScript", 
                (StaticDataStream s, NpcData o)=>
                {
                    s.Write(o.AiScript);
                },
                (StaticDataStream s, NpcData o)=>
                {
                    s.Read(out o.AiScript);
                });
            
            _objectFormatter.Add("ActionConditions", 
                (StaticDataStream s, NpcData o)=>
                {
                    // From here to the end, the condition and status members are delegated to
                    // NpcDataStream overloads chosen by each member's static type. They are read
                    // by ref, so each helper can set the field outright.
                    NpcDataStream.Write(s, o.ActionConditions);
                },
                (StaticDataStream s, NpcData o)=>
                {
                    NpcDataStream.Read(s, ref o.ActionConditions);
                });
            
            _objectFormatter.Add("ActionConditionGroupList", 
                (StaticDataStream s, NpcData o)=>
                {
                    NpcDataStream.Write(s, o.ActionConditionGroupList);
                },
                (StaticDataStream s, NpcData o)=>
                {
                    NpcDataStream.Read(s, ref o.ActionConditionGroupList);
                });
            
            _objectFormatter.Add("EventConditions", 
                (StaticDataStream s, NpcData o)=>
                {
                    NpcDataStream.Write(s, o.EventConditions);
                },
                (StaticDataStream s, NpcData o)=>
                {
                    NpcDataStream.Read(s, ref o.EventConditions);
                });
            
            // AdditionalStatus is the last entry; an NpcData member with no Add call here is not
            // part of this table.
            _objectFormatter.Add("AdditionalStatus", 
                (StaticDataStream s, NpcData o)=>
                {
                    NpcDataStream.Write(s, o.AdditionalStatus);
                },
                (StaticDataStream s, NpcData o)=>
                {
                    NpcDataStream.Read(s, ref o.AdditionalStatus);
                });
        }
    }
}
