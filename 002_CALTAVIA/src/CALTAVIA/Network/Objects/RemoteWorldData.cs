/*
 * Describes another world with separate visibility and access windows; each window opens at its
 * start, inclusive, and an end of zero or less leaves it open, e.g. VisibleEnd 0 keeps the world
 * visible from VisibleStart onward.
 */
namespace CALTAVIA.Network.Objects
{
    public class RemoteWorldData
    {
        public int Id;
        public string Name;
        public string[] Areas;
        public long VisibleStart;
        public long VisibleEnd;
        public long AccessibleStart;
        public long AccessibleEnd;

        public bool IsVisible(long now)
        {
            return VisibleStart <= now && (VisibleEnd <= 0 || VisibleEnd > now);
        }

        public bool IsAccessible(long now)
        {
            return AccessibleStart <= now && (AccessibleEnd <= 0 || AccessibleEnd > now);
        }
    }
}
