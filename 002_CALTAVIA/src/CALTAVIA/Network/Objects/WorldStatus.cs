/*
 * Holds one world's id, name, creation value and population, and whether it is OPEN or CLOSED.
 */
namespace CALTAVIA.Network.Objects
{
    public class WorldStatus
    {
        public enum WorldStatusType
        {
            OPEN,
            CLOSED
        }

        public int Id;
        public string Name;
        public long Created;
        public double Population;
        public WorldStatusType Status;
    }
}
