/*
 * Serializable tower license: tower id, duration and cleared floor.
 */
namespace KritikaMobile.Network.Model
{
    [System.Serializable]
    public class TowerLicenseModel
    {
        public string towerId;
        public int duration;
        public int clearFloor;
    }
}
