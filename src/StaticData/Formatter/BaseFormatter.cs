/*
 * Provides reflection-checked, per-field serialization for static data types. An ObjectFormatter
 * holds named pairs of serializer and deserializer delegates, one per field. StaticDataFormatter
 * runs every pair in the collection's enumeration order to write an object or to fill a new T.
 * ValidateFields compares the registered names against the type's fields, ignoring those marked
 * NonSerialized, and fails when one has no formatter.
 */
using StaticData.DataStream;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

#region === StaticDataFormatter ===


namespace StaticData.Formatter
{
    public class StaticDataFormatter<T> where T : new()
    {
        /// <summary>
        /// Static per closed generic type, so every formatter for the same T shares one field
        /// table. Serialize and Deserialize dereference it, so it has to be set before either is
        /// called.
        /// </summary>
        protected static ObjectFormatter<T> _objectFormatter;

        public StaticDataFormatter()
        {
        }

        public virtual void Serialize(StaticDataStream stream, T obj)
        {
            // Write and read both walk the same Values collection. The stream layout is therefore
            // the dictionary's enumeration order, and the table must be built the same way on the
            // writing and reading sides.
            foreach (var formatter in _objectFormatter.Values)
            {
                formatter.serializer(stream, obj);
            }
        }

        public virtual T Deserialize(StaticDataStream stream)
        {
            // The instance comes from the new() constraint, and each deserializer fills its field
            // through this reference.
            var obj = new T();

            foreach (var formatter in _objectFormatter.Values)
            {
                formatter.deserializer(stream, obj);
            }

            return obj;
        }
    }

    public class FieldFormatter<T>
    {
        public Action<StaticDataStream, T> serializer;
        public Action<StaticDataStream, T> deserializer;

        public FieldFormatter(Action<StaticDataStream, T> s, Action<StaticDataStream, T> d)
        {
            serializer = s;
            deserializer = d;
        }
    }

    public class ObjectFormatter<T>
    {
        /// <summary>
        /// Keyed by field name. The key ties each delegate pair to a field so that ValidateFields
        /// can spot fields with no pair.
        /// </summary>
        Dictionary<string, FieldFormatter<T>> _formatterDic = new Dictionary<string, FieldFormatter<T>>();

        public ObjectFormatter()
        {
        }

        public Dictionary<string, FieldFormatter<T>>.ValueCollection Values { get { return _formatterDic.Values; } }

        protected static List<string> GetFieldNames(Type type)
        {
            string log = string.Empty;

            const BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            // GetFields with these flags returns public and private instance fields of the type.
            // Private fields declared on base classes are not included.
            var fieldInfoList = type.GetFields(flag);
            var formatterFieldNameList = new List<string>();
            log += string.Empty + fieldInfoList.Length + "\n";

            foreach (var fieldInfo in fieldInfoList)
            {
                log += string.Format("{0} - {1} - {2}\n", fieldInfo.Name, fieldInfo.DeclaringType, fieldInfo.FieldType);
                var nonAttributes = fieldInfo.GetCustomAttributes(typeof(NonSerializedAttribute), false);

                // Fields carrying NonSerializedAttribute (checked with inherit false) are left
                // out, so they need no formatter.
                if (nonAttributes == null || nonAttributes.Length == 0)
                {
                    formatterFieldNameList.Add(fieldInfo.Name);
                }
            }

            return formatterFieldNameList;
        }

        public void Add(string fieldName, Action<StaticDataStream, T> s, Action<StaticDataStream, T> d)
        {
            // Dictionary.Add throws when the same field name is registered twice.
            _formatterDic.Add(fieldName, new FieldFormatter<T>(s, d));
        }

        /// <summary>
        /// Conditional on UNITY_EDITOR: calls to this method are compiled only when that symbol is
        /// defined at the call site.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        public void ValidateFields()
        {
            var allFieldNames = GetFieldNames(typeof(T));
            // These are the names of fields with no registered formatter. For example, fields a,
            // b, c with only a and b added give the list [c], and the exception message ends with
            // "c".
            var notImplemented = allFieldNames.Except(_formatterDic.Keys).ToList();

            if (notImplemented.Count > 0)
            {
                throw new UnityException(StringHelper.Format("[Formatter] {0}. Can't serialize fields {1}", typeof(T), string.Join(", ", notImplemented.ToArray())));
            }
        }
    }
}
#endregion === StaticDataFormatter ===
