/*
 * Defines the attribute that pairs a request name with a URL template, and the common base of all
 * handler classes.
 */
using System;
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    public class NetworkHandlerMappingAttribute : Attribute
    {
        public readonly string name;
        public readonly string url;

        public NetworkHandlerMappingAttribute(string name, string url)
        {
            this.name = name;
            this.url = url;
        }
    }

    public abstract class NetworkHandler
    {
        protected NetworkHandler()
        {
        }

        /// <summary>
        /// Every handler method in these files matches this delegate's signature.
        /// </summary>
        public delegate System.Collections.Hashtable PreHandle(MessageData data);
    }
}
