/*
 * An ip and its country.
 */
namespace KritikaMobile.Network.Model
{
    public class ValvafenRegionModel
    {
        public string ip;
        public string country;
    }
}
