/*
 * Checks two objects for field-by-field equality through reflection and returns normally when they
 * match. The first difference is reported by throwing a UnityException. DeepCompare reads each
 * public, non-NonSerialized instance field declared on the type, using field lists cached by
 * GetTypeInfo. It picks a comparison by field type: registered scalar comparers first, then Locale
 * by key string, string lists element by element and enums by name, then structs, arrays, generic
 * lists and plain classes by recursing. DeepCompareArray and DeepCompareList recurse per element,
 * and the caller wraps their short messages with the field name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using StaticData;

namespace StaticData {
	public class TypeInfo {
		public System.Reflection.FieldInfo[] fields;
		public Dictionary<string, bool> serializable;
	}

	public class DataComparer {
		/// <summary>
		/// DeepCompare tries these exact-type comparers first; the static constructor fills the
		/// table once.
		/// </summary>
		static Dictionary<Type, Func<object, object, bool>> _comparers = new Dictionary<System.Type, Func<object, object, bool>>();

		/// <summary>
		/// The cache is keyed by Type.Name. Because of DeclaredOnly, fields inherited from a base
		/// class are not compared.
		/// </summary>
		static Dictionary<string, TypeInfo> typeInfos = new Dictionary<string, TypeInfo>();

		static DataComparer() {
			_comparers.Add(typeof(string), StringEquals);
			_comparers.Add(typeof(int), IntEquals);
			_comparers.Add(typeof(float), FloatEquals);
			_comparers.Add(typeof(bool), BoolEquals);
		}

		protected static TypeInfo GetTypeInfo(System.Type type) {
			string typeName = type.Name;

			if (!typeInfos.ContainsKey(typeName)) {
				TypeInfo info = new TypeInfo();
				info.fields = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);
				info.serializable = new Dictionary<string, bool>();
				foreach (System.Reflection.FieldInfo field in info.fields) {
					// A field counts as serializable when it has no NonSerializedAttribute, and
					// DeepCompare skips the others.
					object[] attrs = field.GetCustomAttributes(typeof(System.NonSerializedAttribute), false);
					info.serializable.Add(field.Name, attrs.Length == 0);
				}

				typeInfos.Add(typeName, info);
			}

			return typeInfos[typeName];
		}

		public static bool StringEquals(object o1, object o2) {
			if (o1 == null && o2 == null)
				return true;
			if (o1 == null || o2 == null)
				return false;

			// string.Equals compares ordinally, so any case or culture difference counts as a
			// difference.
			return ((string)o1).Equals((string)o2);
		}

		public static bool LocaleEquals(object o1, object o2) {
			if (o1 == null && o2 == null)
				return true;
			if (o1 == null || o2 == null)
				return false;

			return ((Locale.Locale)o1).keyString == ((Locale.Locale)o2).keyString;
		}

		public static bool IntEquals(object o1, object o2) {
			return (int)o1 == (int)o2;
		}

		public static bool FloatEquals(object o1, object o2) {
			// Exact float equality with no tolerance, so values that differ only in the last bit
			// fail.
			return (float)o1 == (float)o2;
		}

		public static bool BoolEquals(object o1, object o2) {
			return (bool)o1 == (bool)o2;
		}

		public static bool EnumEquals(object o1, object o2) {
			// Compares by the name ToString gives, not by the underlying number.
			return o1.ToString() == o2.ToString();
		}

		public static bool StringListEquals(object o1, object o2) {
			if (o1 == null && o2 == null)
				return true;
			if (o1 == null || o2 == null)
				return false;

			IList<string> s1 = (IList<string>)o1, s2 = (IList<string>)o2;

			if (s1.Count != s2.Count) {
				return false;
			}

			for (int i = 0; i < s1.Count; i++) {
				// String != compares contents, so ["a","b"] against ["a","c"] fails at index 1.
				if (s1[i] != s2[i]) {
					return false;
				}
			}

			return true;
		}

		public static void DeepCompareArray(object o1, object o2) {
			if (o1 == null && o2 == null)
				return;
			if (o1 == null || o2 == null)
				throw new UnityException("null");

			Array a1 = (Array)o1, a2 = (Array)o2;

			// The message is kept short because DeepCompare wraps it, e.g. a field of [1,2]
			// against [1,2,3] reports the field name followed by "length".
			if (a1.Length != a2.Length) {
				throw new UnityException("length");
			}

			for (int i = 0; i < a1.Length; i++) {
				DataComparer.DeepCompare(a1.GetValue(i), a2.GetValue(i));
			}
		}

		public static void DeepCompareList(object o1, object o2) {
			if (o1 == null && o2 == null)
				return;
			if (o1 == null || o2 == null)
				throw new UnityException("null");

			IList l1 = (IList)o1, l2 = (IList)o2;

			if (l1.Count != l2.Count) {
				throw new UnityException("count");
			}

			for (int i = 0; i < l1.Count; i++) {
				DataComparer.DeepCompare(l1[i], l2[i]);
			}
		}

		public static void DeepCompare(object o1, object o2) {
			// Reference equality returns early for the same instance or when both are null.
			if (o1 == o2)
				return;
			// Both sides must have the exact same runtime type, so a subclass instance compared
			// against its base class throws here.
			if (o1.GetType() != o2.GetType()) {
				throw new UnityException("[DataComparer] different type.");
			}

			TypeInfo info = GetTypeInfo(o1.GetType());

			foreach (System.Reflection.FieldInfo field in info.fields) {
				if (!info.serializable[field.Name])
					continue;

				Type type = field.FieldType;
				Func<object, object, bool> comparer = (_comparers.ContainsKey(type)) ? _comparers[type] : null;
				object v1 = field.GetValue(o1), v2 = field.GetValue(o2);

				if (comparer != null) {
					if (!comparer(v1, v2)) {
						throw new UnityException(String.Format("[DataComparer] different value. {0} / '{1}' != '{2}'", field.Name, v1, v2));
					}
				} else if (type.Equals(typeof(Locale.Locale))) {
					if (!LocaleEquals(v1, v2)) {
						throw new UnityException(String.Format("[DataComparer] different value. {0} / '{1}' != '{2}'", field.Name, ((Locale.Locale)v1).keyString, ((Locale.Locale)v2).keyString));
					}
				} else if (type.Equals(typeof(string[])) || type.Equals(typeof(List<string>))) {
					if (!StringListEquals(v1, v2)) {
						throw new UnityException(String.Format("[DataComparer] different value. {0} / {1} != {2}", field.Name, v1, v2));
					}
				} else if (type.BaseType.Equals(typeof(Enum))) {
					if (!EnumEquals(v1, v2)) {
						throw new UnityException(String.Format("[DataComparer] different value. {0} / {1} != {2}", field.Name, v1, v2));
					}
				} else if (type.BaseType.Equals(typeof(ValueType))) {
					if (type.IsPrimitive) {
						if (!v1.Equals(v2)) {
							throw new UnityException(String.Format("[DataComparer] different value. {0} / {1} != {2}", field.Name, v1, v2));
						}
					} else {
						DataComparer.DeepCompare(v1, v2);
					}
				} else if (type.BaseType.Equals(typeof(Array))) {
					try {
						DataComparer.DeepCompareArray(v1, v2);
					} catch (Exception e) {
						throw new UnityException(String.Format("[DataComparer] different value. {0} / {1} != {2}\n{3}",
							field.Name, v1, v2, e.Message));
					}
				} else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
					try {
						DataComparer.DeepCompareList(v1, v2);
					} catch (Exception e) {
						throw new UnityException(String.Format("[DataComparer] different value. {0} / {1} != {2}\n{3}",
							field.Name, v1, v2, e.Message));
					}

				} else if (type.BaseType.Equals(typeof(object))) {
					DataComparer.DeepCompare(v1, v2);
				} else {
					throw new UnityException(String.Format("[DataComparer] not supported. {0}", field.Name));
				}
			}
		}
	}
}
