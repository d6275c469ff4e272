/*
 * Singleton that stores values in PlayerPrefs as Base64 binary-formatter data and maps the space
 * key to preview playback. Deserialize reads through RestrictedBinder, which resolves each type
 * name in the stream and throws for any type outside its list.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.IO;

public class ToolManager : MonoBehaviour
{
	public static ToolManager _instance;

	private EditorAnimationController editorAnimationController;

	private sealed class RestrictedBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			var type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null || !IsAllowed(type))
			{
				throw new SerializationException("Type not allowed: " + typeName);
			}
			return type;
		}

		/// <summary>
		/// Arrays follow their element type, and generic types need every argument allowed. Types
		/// from this assembly pass. From mscorlib or System* assemblies only string, System value
		/// types and System.Collections.Generic types pass.
		/// </summary>
		private static bool IsAllowed(Type type)
		{
			if (type.IsArray)
			{
				return IsAllowed(type.GetElementType());
			}
			if (type.IsGenericType && !Array.TrueForAll(type.GetGenericArguments(), IsAllowed))
			{
				return false;
			}
			if (type.Assembly == typeof(ToolManager).Assembly)
			{
				return true;
			}
			var assembly = type.Assembly.GetName().Name;
			if (assembly != "mscorlib" && !assembly.StartsWith("System"))
			{
				return false;
			}
			return type == typeof(string)
				|| (type.IsValueType && type.Namespace == "System")
				|| type.Namespace == "System.Collections.Generic";
		}
	}

	public T Deserialize<T>(string key)
	{
		var str = PlayerPrefs.GetString(key);
		// A missing or empty key yields default(T); a stored value of another type makes the cast
		// throw.
		if (!String.IsNullOrEmpty(str))
		{      
		    var formatter = new BinaryFormatter();
		    formatter.Binder = new RestrictedBinder();

		    var stream = new MemoryStream(Convert.FromBase64String(str));

            var data = (T) formatter.Deserialize(stream);

            return data;
		}
		return default(T);
	}

	public void Serialize<T>(string key, T data)
	{
		var formatter = new BinaryFormatter();   
		var stream = new MemoryStream();   
		formatter.Serialize(stream, data);   
		// PlayerPrefs holds only strings, so the bytes go in as Base64.
		var base64 = System.Convert.ToBase64String(stream.GetBuffer());
		PlayerPrefs.SetString(key, base64);
	}

	void Awake ()
	{
		_instance = this;
	}
	
	void Update ()
	{
	    // Space plays the first found controller when it is idle; otherwise, or when none exists,
	    // it toggles Time.timeScale, where 0 becomes 1 and any other scale becomes 0.
	    if (Input.GetKeyDown(KeyCode.Space))
	    {
	        if (editorAnimationController == null)
	        {
	            editorAnimationController = FindObjectOfType<EditorAnimationController>();
	        }

	        if (editorAnimationController != null && !editorAnimationController.IsPlaying())
	        {
	            editorAnimationController.Play();
	        }
	        else
	        {
	            if (Time.timeScale == 0)
	            {
	                Time.timeScale = 1;
	            }
	            else
	            {
	                Time.timeScale = 0;
	            }
	        }
	    }
	}
}
