/*
 * Name check reply: a success flag and an error code as text.
 */
namespace KritikaMobile.Network.Model
{
	public class CheckDuplicationNameModel
    {
        public bool success;
        public string errorCode;
    }
}
