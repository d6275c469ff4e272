/*
 * Maps each data Id to the name of the separate file that holds it, and can invert that map to
 * group the Ids by file. The map is filled through Add and read through Id lookups.
 * LazyStaticDatabase deserializes an instance of this class from an index file to find which file
 * to load for an Id it has not yet cached.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

namespace StaticData
{
    /// 독립된 파일에 존재하는 각 데이터의 파일명을 색인하기 위한 데이터베이스 입니다.
    [Serializable]
    public class FileIndexer
    {
        /// <summary>
        /// Holds one entry per Id, and several Ids may share the same filename.
        /// </summary>
        private Dictionary<string, string> _index = new Dictionary<string, string>();

        public FileIndexer()
        {
        }

        public void Clear()
        {
            _index.Clear();
        }

        public bool ContainsId(string id)
        {
            return _index.ContainsKey(id);
        }

        public bool ContainsFilename(string id)
        {
            return ContainsId(id);
        }

        public string GetFilename(string id)
        {
            // Throws KeyNotFoundException for an unknown Id, so LazyStaticDatabase checks
            // ContainsId before calling this.
            return _index[id];
        }

        public Dictionary<string, List<string>> GetFileAndIdList()
        {
            var result = new Dictionary<string, List<string>>();

            foreach (var kv in _index)
            {
                if (!result.ContainsKey(kv.Value))
                {
                    result.Add(kv.Value, new List<string>());
                }

                result[kv.Value].Add(kv.Key);
            }

            return result;
        }

        public void Add(string id, string filename)
        {
            // Dictionary.Add throws ArgumentException when the Id is already present.
            _index.Add(id, filename);
        }

        public void PrintOut()
        {
            string log = string.Empty;
            foreach (var kv in GetFileAndIdList())
            {
                log += string.Format("file = {0}\n", kv.Key);
                foreach (string str in kv.Value)
                {
                    log += string.Format("  id = {0}\n", str);
                }
            }
        }
    }
}
