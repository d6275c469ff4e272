/*
 * Builds a name-keyed lookup of network handlers by reflection over one assembly. Each type whose
 * namespace equals namespacePath is scanned for public methods marked with
 * NetworkHandlerMappingAttribute; the first marked method creates one instance of the type, and
 * each marked method becomes a PreHandle delegate bound to that instance. Each entry is a
 * NetworkHandlerContainer that later formats its url with path variables and sends the prehandled
 * data.
 */
namespace KritikaMobile.Network
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;

	using KritikaMobile.Network.Handlers;

	/// <summary>
	/// 참조 Assembly에 있는 Handler를 통신에 사용할 수 있도록 변경
	/// </summary>
	public class NetworkHandlerReader
	{
    /// <summary>
    /// Handler를 Read 하여 Container에 Key, Value 형식으로 담아 return 해준다.
    /// </summary>
    public static Dictionary<string, NetworkHandlerContainer> Read(Assembly assembly, string namespacePath)
    {
      Dictionary<string, NetworkHandlerContainer> container = new Dictionary<string, NetworkHandlerContainer>();

      // The ordinal equality skips nested namespaces: with namespacePath "A.Handlers", a type in
      // "A.Handlers.Sub" is left out.
      Type[] types = assembly.GetTypes().Where(t => String.Equals(t.Namespace, namespacePath, StringComparison.Ordinal)).ToArray();

      if (types != null)
      {
        foreach (Type type in types)
        {
          bool isAddHandler = false;
          NetworkHandler handler = null;

          var methods = type.GetMethods();

          if (methods != null)
          {
            foreach (MethodInfo info in methods)
            {
              object[] attributes = info.GetCustomAttributes(typeof(NetworkHandlerMappingAttribute), false);
              if (attributes.Length > 0)
              {
                // Created lazily, so types with no marked method are never instantiated and all
                // marked methods of a type share one object; the cast throws if the type is not a
                // NetworkHandler.
                if (!isAddHandler)
                {
                  handler = (NetworkHandler)Activator.CreateInstance(type);
                  isAddHandler = true;
                }

                if (handler == null)
                {
                  continue;
                }

                NetworkHandlerMappingAttribute attribute = (NetworkHandlerMappingAttribute)attributes[0];
                // Passing false means a method whose signature does not fit PreHandle yields a
                // null delegate instead of throwing; the entry is still added, and its Handle then
                // returns null.
                NetworkHandler.PreHandle preHandle = (NetworkHandler.PreHandle)Delegate.CreateDelegate(typeof(NetworkHandler.PreHandle), handler, info, false);

                // Add throws if two marked methods share an attribute name, which aborts the whole
                // read.
                container.Add(attribute.name, new NetworkHandlerContainer(attribute.name, attribute.url, preHandle));
              }
            }
          }
        }
      }

      return container;
    }
	}
}
