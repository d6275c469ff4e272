/*
 * Serializes the ItemData parts: skill lists, equipment, usable items and expiry info. Each part
 * writes an existence flag first, and a null part writes nothing more. Readers rebuild each part
 * with explicit ReadString/ReadInt/ReadFloat/ReadEnum calls, which must match the types and order
 * of the Write overloads. Equipment status and usable states go through StatusStream and
 * StateListStream.
 */
using System.Collections.Generic;

using UnityEngine;

namespace StaticData.DataStream
{
	public static class ItemDataStream 
	{
		#region ItemHaveSkill
		public static void Write(this StaticDataStream s, IList<ItemData.ItemSkill> o)
		{
			if (o == null)
			{
				s.WriteExists (false);
				return;
			}

			s.WriteExists (true);

			s.WriteSize (o.Count);

			// Each skill is written as skillId then skillLevel with no per-item flag, so a null
			// element cannot be written.
			foreach (var itemSkill in o)
			{
				s.Write(itemSkill.skillId);
				s.Write(itemSkill.skillLevel);
			}
		}

		public static void Read(this StaticDataStream s, ref List<ItemData.ItemSkill> o)
		{
			var exists = s.ReadExists ();
			if(!exists)
			{
				o = null;
				return;
			}

			var listSize = s.ReadSize ();
			o = new List<ItemData.ItemSkill>();
			for(int i =0 ; i< listSize ; i++)
			{
				var itemSkill = new ItemData.ItemSkill ();

				// The string and int readers have to match the Write overloads used for skillId
				// and skillLevel above.
				itemSkill.skillId = s.ReadString (true);
				itemSkill.skillLevel = s.ReadInt ();

				o.Add (itemSkill);
			}
		}
		#endregion

		#region Equip
		public static void Write(this StaticDataStream s, ItemData.Equip o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);

			s.Write (o.Part);
			s.Write (o.Category);
            s.Write(o.Group);
			s.Write (o.MeshPath);
			s.Write (o.EffectPath);
			s.Write (o.LimitLevel);
			// Status is handed to StatusStream, which owns its layout; ReadStatus must run at the
			// same position on read.
			StatusStream.Write (s, o.Status);
			s.Write (o.MeteorMainStatus);
		}

		public static void Read(this StaticDataStream s, ref ItemData.Equip o)
		{
			o = s.ReadExists() ? new ItemData.Equip() : null;

			if(o == null)
				return;

			// Enums are read with ReadEnum and cast. Changing a field's type here without changing
			// Write shifts every following value.
			o.Part = (ItemData.Equip.PartType)s.ReadEnum();
			o.Category = (ItemData.Equip.CategoryType)s.ReadEnum();
            o.Group = (ItemData.Equip.EquipmentGroup)s.ReadEnum();
            o.MeshPath = s.ReadString(true);
			o.EffectPath = s.ReadString(true);
			o.LimitLevel = s.ReadInt ();
			o.Status = StatusStream.ReadStatus (s);
			o.MeteorMainStatus = (ItemIdentify.StatusType)s.ReadEnum ();
		}
		#endregion

		#region Usable
		public static void Write(this StaticDataStream s, ItemData.Usable o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);
			s.Write (o.Cooldown);
			s.Write (o.LimitLevel);
			StateListStream.Write (s, o.StatesOnUse);
		}

		public static void Read(this StaticDataStream s, ref ItemData.Usable o)
		{
			o = s.ReadExists() ? new ItemData.Usable() : null;

			if(o == null)
				return;

			o.Cooldown = s.ReadFloat ();
			o.LimitLevel = s.ReadInt ();
			o.StatesOnUse = StateListStream.ReadStateList (s);
		}
		#endregion

		#region Expire
		public static void Write(this StaticDataStream s, ItemData.ItemExpire o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);
			s.Write (o.ExpireType);
			// o.Date must be non-null here. The date is written as five ints from Year down to
			// Minute, and no seconds are kept.
			s.Write (o.Date.Year);
			s.Write (o.Date.Month);
			s.Write (o.Date.Day);
			s.Write (o.Date.Hour);
			s.Write (o.Date.Minute);
		}

		public static void Read(this StaticDataStream s, ref ItemData.ItemExpire o)
		{
			o = s.ReadExists() ? new ItemData.ItemExpire() : null;

			if(o == null)
				return;

			o.ExpireType = (ItemData.ItemExpire.ExpireInfoType)s.ReadEnum();
			// A new DateInfo is created before its fields are filled. Every read ItemExpire has a
			// Date, even though the writer has no null flag for it.
			o.Date = new ItemData.ItemExpire.DateInfo ();
			o.Date.Year = s.ReadInt ();
			o.Date.Month = s.ReadInt ();
			o.Date.Day = s.ReadInt ();
			o.Date.Hour = s.ReadInt ();
			o.Date.Minute = s.ReadInt ();
		}
		#endregion
	}
}
