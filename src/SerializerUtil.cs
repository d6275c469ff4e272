/*
 * Converts objects to and from XML strings, and reads and writes them as XML files, JSON files
 * through LitJson, or BinaryFormatter files. The file readers return the type's default value when
 * the file is missing.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using LitJson;

public static class SerializerUtil {

    public static string ObjectToString(object obj)
    {
        // The serializer is built from the runtime type, so a subclass is written with its own
        // members.
        XmlSerializer xs = new XmlSerializer(obj.GetType());
        using (StringWriter textWriter = new StringWriter())
        {
            xs.Serialize(textWriter, obj);
            return textWriter.ToString();
        }
    }




    public static T XmlToObject<T>(string xml)
    {
        XmlSerializer xs = new XmlSerializer(typeof(T));
        using (StringReader textReader = new StringReader(xml))
        {
            return (T)xs.Deserialize(textReader);
        }
    }

    /// <summary>
    /// This overload is for when the target type is known only at run time, and the caller casts
    /// the result.
    /// </summary>
    public static Object XmlToObject(string xml,Type type)
    {
        XmlSerializer xs = new XmlSerializer(type);
        using (StringReader textReader = new StringReader(xml))
        {
            return xs.Deserialize(textReader);
        }
    }
	
	/// <summary>
	/// Reverses WriteBinaryFile for bytes that are already in memory.
	/// </summary>
	public static Object bytesToObject(byte[] bytes)
	{
		BinaryFormatter binary = new BinaryFormatter();
		using (Stream stream = new MemoryStream(bytes))
		{
			return binary.Deserialize(stream);
		}
	}


    /// <summary>
    /// binary 類型的object轉binary(string)
    /// </summary>
    public static void WriteBinaryFile(object obj, string fileName)
    {
        // FileMode.Create overwrites any existing file with that name.
        using (FileStream writeFileStream = new FileStream(fileName, FileMode.Create))
        {
            BinaryFormatter Formatter = new BinaryFormatter();
            Formatter.Serialize(writeFileStream , obj);
            writeFileStream.Close();
        }

    }


    /// <summary>
    /// xml類型object轉xml (string)
    /// </summary>
    public static void WriteXmlFile(object obj , string fileName)
    {
        //沒檔案就建立檔案
        if (File.Exists(fileName))
            return;
        // An existing file is left unchanged, unlike WriteJsonFile, which deletes the file and
        // rewrites it.
        StreamWriter sw = File.CreateText(fileName);
        sw.Write(ObjectToString(obj));
        sw.Close();
    }

    public static void WriteJsonFile(object obj, string filename)
    {
        if (File.Exists(filename))
            File.Delete(filename);
        StreamWriter sw = File.CreateText(filename);
        sw.Write(JsonMapper.ToJson(obj));
        sw.Close();
    }



    /// <summary>
    /// Expects the XML written by WriteXmlFile. A missing file returns null for reference types
    /// instead of throwing.
    /// </summary>
    public static T readFile<T>(string fileName)
    {
        if (!File.Exists(fileName))
            return default(T);
        using (StreamReader file = File.OpenText(fileName))
        {
           string text = file.ReadToEnd();
           return XmlToObject<T>(text);
        }
    }

    /// <summary>
    /// Reads what WriteJsonFile writes, parsing the text with LitJson's JsonMapper.
    /// </summary>
    public static T readJsonFile<T>(string fileName)
    {
        if (!File.Exists(fileName))
            return default(T);
        using (StreamReader file = File.OpenText(fileName))
        {
            string text = file.ReadToEnd();
            return JsonMapper.ToObject<T>(text);
        }
    }


}
