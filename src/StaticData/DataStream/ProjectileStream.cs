/*
 * Serializes the pieces of projectile data: collision shape, freeze info, material properties and
 * their lists, material info, and action/state pairs. Each single-object writer puts down an
 * existence flag and then its fields. The list writers add a count and call the single-object
 * writer for each item, so every list item carries its own flag. MaterialInfo puts together the
 * color, float and int property lists, and ActionAndStates pairs an action id with a state list.
 * All reads mirror the writes in the same order.
 */
using System.Collections.Generic;

using UnityEngine;

namespace StaticData.DataStream
{
	public static class ProjectileStream 
	{
		#region CollisionShape
		public static void Write(this StaticDataStream s, CollisionShape o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);

			s.Write (o.scale);
			s.Write (o.radius);
			s.Write (o.height);
			s.Write (o.stepOffset);
			// type is an enum written between stepOffset and center; Read casts it back from
			// ReadEnum.
			s.Write (o.type);
			s.Write (o.center);
		}

		public static void Read(this StaticDataStream s, ref CollisionShape o)
		{
			o = s.ReadExists() ? new CollisionShape() : null;

			if(o == null)
				return;

			s.Read (ref o.scale);
			s.Read (ref o.radius);
			s.Read (ref o.height);
			s.Read (ref o.stepOffset);
			o.type = (CollisionShapeType)s.ReadEnum ();
			// center is read with ReadFloat, so the reader expects the Write(o.center) overload to
			// have produced a float.
			o.center = s.ReadFloat ();
		}
		#endregion

		#region FreezeInfo
		public static void Write(this StaticDataStream s, FreezeInfo o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);

			s.Write (o.freezeTargetType);
			s.Write (o.duration);
			s.Write (o.animationSpeed);
		}

		public static void Read(this StaticDataStream s, ref FreezeInfo o)
		{
			o = s.ReadExists() ? new FreezeInfo() : null;

			if(o == null)
				return;

			o.freezeTargetType =  (FreezeTargetType)s.ReadEnum ();
			s.Read (ref o.duration);
			s.Read (ref o.animationSpeed);
		}
		#endregion


		#region MaterialProperty
		public static void Write(this StaticDataStream s, Projectile.MaterialInfo.MaterialProperty o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);

			s.Write (o.name);
		}

		public static void Read(this StaticDataStream s, ref Projectile.MaterialInfo.MaterialProperty o)
		{
			o = s.ReadExists() ? new Projectile.MaterialInfo.MaterialProperty() : null;

			if(o == null)
				return;

			s.Read (ref o.name); 
		}

		public static void Write(this StaticDataStream s, List<Projectile.MaterialInfo.MaterialProperty> o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);

			s.WriteSize (o.Count);
			foreach (Projectile.MaterialInfo.MaterialProperty item in o)
			{
				// Each item goes through the single-property Write, so a null entry is stored as a
				// false flag and not skipped.
				s.Write (item);
			}
		}

		public static void Read(this StaticDataStream s, ref List<Projectile.MaterialInfo.MaterialProperty> o)
		{
			o = s.ReadExists() ? new List<Projectile.MaterialInfo.MaterialProperty>() : null;

			if(o == null)
				return;

			var length = s.ReadSize ();
			for (int i = 0; i < length; i++)
			{
				var data = new Projectile.MaterialInfo.MaterialProperty ();
				// The single-property Read reads the item's flag and replaces data with a new
				// instance or null, so null entries survive the round trip.
				s.Read (ref data);
				o.Add (data);

			}    
		}
		#endregion
		
		#region ColorData
		public static void Write(this StaticDataStream s, ColorData o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);

			s.Write (o.r);
			s.Write (o.g);
			s.Write (o.b);
			s.Write (o.a);
		}

		public static void Read(this StaticDataStream s, ref ColorData o)
		{
			// C# evaluates constructor arguments left to right, so the four ReadFloat calls take
			// r, g, b, a in the order Write emitted them.
			o = s.ReadExists() ? new ColorData(s.ReadFloat(), s.ReadFloat(), s.ReadFloat(), s.ReadFloat()) : null;
		}
		#endregion
		
		#region ColorProperty
		public static void Write(this StaticDataStream s, Projectile.MaterialInfo.ColorProperty o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);

			s.Write (o.name);
			s.Write (o.value);
		}

		public static void Read(this StaticDataStream s, ref Projectile.MaterialInfo.ColorProperty o)
		{
			o = s.ReadExists() ? new Projectile.MaterialInfo.ColorProperty() : null;

			if(o == null)
				return;

			s.Read (ref o.name); 
			s.Read (ref o.value); 
		}

		public static void Write(this StaticDataStream s, List<Projectile.MaterialInfo.ColorProperty> o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);

			s.WriteSize (o.Count);
			foreach (Projectile.MaterialInfo.ColorProperty item in o)
			{
				s.Write (item);
			}
		}

		public static void Read(this StaticDataStream s, ref List<Projectile.MaterialInfo.ColorProperty> o)
		{
			o = s.ReadExists() ? new List<Projectile.MaterialInfo.ColorProperty>() : null;

			if(o == null)
				return;

			// The count comes after the list flag. A list that was empty when written reads back
			// as an empty list, and a null list reads back as null.
			var length = s.ReadSize ();
			for (int i = 0; i < length; i++)
			{
				var data = new Projectile.MaterialInfo.ColorProperty ();
				s.Read (ref data);
				o.Add (data);

			}    
		}
		#endregion
		
		#region FloatProperty
		public static void Write(this StaticDataStream s, Projectile.MaterialInfo.FloatProperty o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);

			s.Write (o.name);
			s.Write (o.value);
		}

		public static void Read(this StaticDataStream s, ref Projectile.MaterialInfo.FloatProperty o)
		{
			o = s.ReadExists() ? new Projectile.MaterialInfo.FloatProperty() : null;

			if(o == null)
				return;

			s.Read (ref o.name); 
			s.Read (ref o.value); 
		}

		public static void Write(this StaticDataStream s, List<Projectile.MaterialInfo.FloatProperty> o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);

			s.WriteSize (o.Count);
			foreach (Projectile.MaterialInfo.FloatProperty item in o)
			{
				s.Write (item);
			}
		}

		public static void Read(this StaticDataStream s, ref List<Projectile.MaterialInfo.FloatProperty> o)
		{
			o = s.ReadExists() ? new List<Projectile.MaterialInfo.FloatProperty>() : null;

			if(o == null)
				return;

			// Same layout as the color list: flag, count, then each item with its own flag, read
			// with the single FloatProperty reader.
			var length = s.ReadSize ();
			for (int i = 0; i < length; i++)
			{
				var data = new Projectile.MaterialInfo.FloatProperty ();
				s.Read (ref data);
				o.Add (data);

			}    
		}
		#endregion
		
		#region IntProperty
		public static void Write(this StaticDataStream s, Projectile.MaterialInfo.IntProperty o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);

			s.Write (o.name);
			s.Write (o.value);
		}

		public static void Read(this StaticDataStream s, ref Projectile.MaterialInfo.IntProperty o)
		{
			o = s.ReadExists() ? new Projectile.MaterialInfo.IntProperty() : null;

			if(o == null)
				return;

			s.Read (ref o.name); 
			s.Read (ref o.value); 
		}

		public static void Write(this StaticDataStream s, List<Projectile.MaterialInfo.IntProperty> o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);

			s.WriteSize (o.Count);
			foreach (Projectile.MaterialInfo.IntProperty item in o)
			{
				s.Write (item);
			}
		}

		public static void Read(this StaticDataStream s, ref List<Projectile.MaterialInfo.IntProperty> o)
		{
			o = s.ReadExists() ? new List<Projectile.MaterialInfo.IntProperty>() : null;

			if(o == null)
				return;

			// Same layout again for int properties, with each item read through the single
			// IntProperty reader.
			var length = s.ReadSize ();
			for (int i = 0; i < length; i++)
			{
				var data = new Projectile.MaterialInfo.IntProperty ();
				s.Read (ref data);
				o.Add (data);

			}    
		}
		#endregion

		#region MaterialInfo
		public static void Write(this StaticDataStream s, Projectile.MaterialInfo o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);

			// duration and shaderName come first, then the three property lists in the order
			// color, float, int, and Read follows that order.
			s.Write (o.duration);
			s.Write (o.shaderName);

			s.Write (o.colorProperties);
			s.Write (o.floatProperties);
			s.Write (o.intProperties);
		}

		public static void Read(this StaticDataStream s, ref Projectile.MaterialInfo o)
		{
			o = s.ReadExists() ? new Projectile.MaterialInfo() : null;

			if(o == null)
				return;

			s.Read (ref o.duration);
			s.Read (ref o.shaderName);

			s.Read (ref o.colorProperties);
			s.Read (ref o.floatProperties);
			s.Read (ref o.intProperties);
		}
		#endregion

		#region ActionAndStates
		public static void Write(this StaticDataStream s, ActionAndStates o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);

			s.Write (o.actionId);
			// stateList is written with its own overload; on read it comes back through
			// ReadStateList and is turned into an array.
			s.Write (o.stateList);
		}

		public static void Read(this StaticDataStream s, ref ActionAndStates o)
		{
			o = s.ReadExists() ? new ActionAndStates() : null;

			if(o == null)
				return;

			s.Read (ref o.actionId);
            var stateList = s.ReadStateList();
            // A null state list stays null, and otherwise the returned list is copied into an
            // array to fit the field.
            o.stateList = stateList == null ? null : stateList.ToArray();
        }

		public static void Write(this StaticDataStream s, IList<ActionAndStates> o)
		{
			if (o == null)
			{
				s.WriteExists(false);
				return;
			}

			s.WriteExists(true);

			// List elements are written inline with no per-item existence flag, unlike the
			// single-object Write above, so a null element cannot be stored.
			s.WriteSize (o.Count);
			foreach (var item in o)
			{
                s.Write(item.actionId);
                s.Write(item.stateList);
			}
		}

		public static void Read(this StaticDataStream s, ref ActionAndStates[] o)
		{
			var exists = s.ReadExists ();
			if (!exists)
			{
				o = null;
				return;
			}

			var listSize = s.ReadSize ();
			o = new ActionAndStates[listSize];
			// Each slot gets a new ActionAndStates, and its fields are read directly with no flag,
			// matching the inline list writer.
			for (int i = 0; i < o.Length; i++)
			{
				o[i] = new ActionAndStates();
				s.Read (ref o[i].actionId);
				var stateList = s.ReadStateList();
				o[i].stateList = stateList == null ? null : stateList.ToArray();
			}
		}
		#endregion
	}
}
