/*
 * Serializes the NPC behaviour tables: action conditions with nested probability tables, HP-rate
 * groups of those conditions, event conditions and NPC status. Lists write an existence flag, a
 * count and then each element's fields in a fixed order, and the readers consume them in that same
 * order. ActionConditionGroup reuses the ActionCondition list overload, so groups nest the full
 * list format, flags included, inside each element.
 */
using System.Collections.Generic;

using UnityEngine;

namespace StaticData.DataStream
{
	public static class NpcDataStream 
	{
		#region ActionCondition
		public static void Write(this StaticDataStream s, IList<NpcData.ActionCondition> o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);

			s.WriteSize (o.Count);

			// For each condition, Distance is written first and then the flag for its own
			// probability list.
			foreach (var item in o)
			{
				s.Write (item.Distance);

				if (item.ProbabilityTableList == null)
				{
					s.WriteExists (false);
					// With no probability list, the loop moves to the next element right after the
					// false flag, so no count follows it.
					continue;
				}

				s.WriteExists (true);
				s.WriteSize (item.ProbabilityTableList.Count);

				// Each table entry is written as Cooltime, Probability, ActionId, and the inner
				// read loop expects that order.
				foreach(var item2 in item.ProbabilityTableList)
				{
					s.Write (item2.Cooltime);
					s.Write (item2.Probability);
					s.Write (item2.ActionId);
				}
			}
		}

		public static void Read(this StaticDataStream s, ref List<NpcData.ActionCondition> o)
		{
			var exists = s.ReadExists ();
			if (!exists)
			{
				o = null;
				return;
			}

			var listSize = s.ReadSize ();
			o = new List<NpcData.ActionCondition>();
			for(int i =0 ; i< listSize ; i++)
			{
				var element = new NpcData.ActionCondition();

				s.Read (ref element.Distance);
				if (s.ReadExists () == false)
				{
					// A false inner flag gives a null ProbabilityTableList, not an empty one,
					// matching what was written.
					element.ProbabilityTableList = null;
				}

				else
				{
					element.ProbabilityTableList = new List<NpcData.ActionCondition.ProbabilityTable>();

					var listSize2 = s.ReadSize ();
					for (int j = 0; j < listSize2; j++)
					{
						var probTable = new NpcData.ActionCondition.ProbabilityTable ();

						s.Read (ref probTable.Cooltime);
						s.Read (ref probTable.Probability);
						s.Read (ref probTable.ActionId);

						element.ProbabilityTableList.Add (probTable);
					}
				}

				o.Add (element);
			}
		}
		#endregion

		#region ActionConditionGroup
		public static void Write(this StaticDataStream s, IList<NpcData.ActionConditionGroup> o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);

			s.WriteSize (o.Count);

			foreach (var item in o)
			{
				s.Write (item.HpRate);
				// Picks the IList<ActionCondition> overload above, so each group embeds a complete
				// condition list with its own flags.
				s.Write (item.ActionConditions);
			}
		}

		public static void Read(this StaticDataStream s, ref List<NpcData.ActionConditionGroup> o)
		{
			var exists = s.ReadExists ();
			if (!exists)
			{
				o = null;
				return;
			}

			var listSize = s.ReadSize ();
			o = new List<NpcData.ActionConditionGroup>();
			for(int i =0 ; i< listSize ; i++)
			{
				var element = new NpcData.ActionConditionGroup();

				s.Read (ref element.HpRate);
				// Resolves to the List<ActionCondition> reader, mirroring the nested write.
				s.Read (ref element.ActionConditions);

				o.Add (element);
			}
		}
		#endregion

		#region EventCondition
		public static void Write(this StaticDataStream s, IList<NpcData.EventCondition> o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);

			s.WriteSize (o.Count);

			foreach (var item in o)
			{
				// The event Type is written as an enum and read back with ReadEnum plus a cast.
				s.Write (item.Type);
				s.Write (item.Threshold);
				s.Write (item.ActionId);
			}
		}

		public static void Read(this StaticDataStream s, ref List<NpcData.EventCondition> o)
		{
			var exists = s.ReadExists ();
			if (!exists)
			{
				o = null;
				return;
			}

			var listSize = s.ReadSize ();
			o = new List<NpcData.EventCondition>();
			for(int i =0 ; i< listSize ; i++)
			{
				var element = new NpcData.EventCondition();

				element.Type = (NpcData.EventType)s.ReadEnum ();
				s.Read (ref element.Threshold);
				s.Read (ref element.ActionId);

				o.Add (element);
			}
		}
		#endregion

		#region NpcStatus
		public static void Write(this StaticDataStream s, NpcStatusData.NpcStatus o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);

			// Ten stat fields are written in this fixed order, and Read below takes them in the
			// same order. Adding a stat needs matching changes on both sides.
			s.Write (o.AttackPower);
			s.Write (o.AttackSpeed);
			s.Write (o.HealthPoint);
			s.Write (o.Armor);
			s.Write (o.MovementSpeed);
			s.Write (o.Exp);

			s.Write (o.PTAttackPowerRate);
			s.Write (o.PTDamageReductionRate);

			s.Write (o.MTAttackPowerRate);
			s.Write (o.MTDamageReductionRate);
		}

		public static void Read(this StaticDataStream s, ref NpcStatusData.NpcStatus o)
		{
			var exists = s.ReadExists ();
			if (!exists)
			{
				o = null;
				return;
			}

            o = new NpcStatusData.NpcStatus();

            s.Read (ref o.AttackPower);
			s.Read (ref o.AttackSpeed);
			s.Read (ref o.HealthPoint);
			s.Read (ref o.Armor);
			s.Read (ref o.MovementSpeed);
			s.Read (ref o.Exp);

			s.Read (ref o.PTAttackPowerRate);
			s.Read (ref o.PTDamageReductionRate);

			s.Read (ref o.MTAttackPowerRate);
			s.Read (ref o.MTDamageReductionRate);
		}
		#endregion
	}
}
