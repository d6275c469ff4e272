/*
 * Lazily loads static data of type T that is kept in separate binary files. InitBinary
 * deserializes the main T array into dic and then reads the FileIndexer from the matching index
 * file. After that, reading an Id that is not in dic looks up its file in the index, deserializes
 * the whole group and adds every item by Id. A lookup that finds nothing is remembered as a
 * default entry, so it throws without loading again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using System;

namespace StaticData
{
    /// <summary>
    /// 독립된 바이너리 파일로 구성된 정적 데이터를 지연로딩하기 위한 데이터베이스 입니다.
    /// 
    /// 한 번에 한개의 데이터만 접근 가능한 쓰레드 안전성을 갖지 않는 구조로
    /// 이에 대한 각별한 유의가 필요합니다.
    /// </summary>
    [Serializable]
    public class LazyStaticDatabase<T> : StaticDatabase<T> where T : IStaticData
    {
        /// <summary>
        /// Excluded from binary serialization. InitBinary replaces it with the deserialized index,
        /// and BeforeInit clears it.
        /// </summary>
        [NonSerialized]
        FileIndexer _index = new FileIndexer();

        public override T this[string name]
        {
            get
            {
                // A miss loads the whole file that holds the Id, so the other items in that group
                // are cached by the same call.
                if (!dic.ContainsKey(name))
                {
                    var group = LoadGroup(name);
                    if(group != null)
                    {
                        foreach (var item in group)
                        {
                            dic.Add(item.Id, item);
                        }
                    }
                    else
                    {
                        // Caches the missing Id as default(T), so later lookups throw at once
                        // instead of reading the index again.
                        dic.Add(name, default(T));
                    }
                }

                // Also throws when the loaded group held no item with this Id, or when the cached
                // entry is the default placeholder.
                if (!dic.ContainsKey(name) || dic[name] == null)
                {
                    throw new UnityException("StaticData " + typeof(T).ToString() + ", Name : " + name + " NotFound");
                }

                return dic[name];
            }
        }

        IEnumerable<T> LoadGroup(string name)
        {
            // Returns null for Ids the index does not know, and the indexer turns that into a
            // cached miss.
            if (!_index.ContainsId(name))
                return null;

            var filename = _index.GetFilename(name);

			try
			{
	            // The group file is read from the binary static data path plus the indexed
	            // filename and a .bytes extension, and it must hold a T array.
	            var binary = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadStaticData<TextAsset>(StaticdataConstants.BINARY_STATICDATA_PATH + filename + ".bytes");
	            var stream = new System.IO.MemoryStream(binary.bytes);
	            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter serializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

	            var result = (T[])serializer.Deserialize(stream);
	            return result;
			}
			catch(Exception e)
			{
				throw e;
			}
        }

        protected override void InitBinary(string fileListPath)
        {
			var path = StaticDataManager.GetBinaryFilename(fileListPath);
			var indexFilename = GetIndexFilename(fileListPath);
            dic.Clear();


            try
            {
                // logging
                string log = string.Empty;

                TimeSpan total;
                System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();

                watch.Start();

                var binary = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadStaticData<TextAsset>(path);
                var stream = new System.IO.MemoryStream(binary.bytes);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter serializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                
                watch.Stop();
                total = watch.Elapsed;

                log += string.Format("\t  load = {0}\n", watch.Elapsed);
                watch.Start();

                var result = (T[])serializer.Deserialize(stream);

                foreach (var item in result)
                {
                    dic.Add(item.Id, item);
                }
                
                watch.Stop();

                total += watch.Elapsed;
                log += string.Format("\t deser = {0}\n", watch.Elapsed);
                log = string.Format("[{0}] total = {1}, count = {2}\n", typeof(T).Name, total, result.Length) + log;
                
                binary = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadStaticData<TextAsset>(indexFilename);
                stream = new System.IO.MemoryStream(binary.bytes);
                // The same formatter reads the index file, whose path is the list path plus
                // ".index.bytes".
                _index = (FileIndexer)serializer.Deserialize(stream);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        protected static string GetIndexFilename(string path)
        {
            return path + ".index.bytes";
        }

        protected override void BeforeInit()
        {
            _index.Clear();
        }
    }
}
