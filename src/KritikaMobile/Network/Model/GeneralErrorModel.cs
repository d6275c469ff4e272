/*
 * Error reply: a message and an error code that defaults to -1.
 */
using System;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class GeneralErrorModel
    {
        public string Message;
        public int ErrorCode = -1;
    }
}
