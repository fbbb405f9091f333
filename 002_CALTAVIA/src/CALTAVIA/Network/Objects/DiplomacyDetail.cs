namespace CALTAVIA.Network.Objects
{
    public enum DiplomacyStatusType
    {
        NONE,
        FRIEND,
        FOE
    }

    /// <summary>
    /// Alliance summary used in diplomacy lists: id, display name and tag.
    /// </summary>
    public class DiplomacyDetail
    {
        /// <summary>
        /// Alliance unique Id.
        /// </summary>
        public long   Id;        
        /// <summary>
        /// Alliance name.
        /// </summary>
        public string Name;        
        /// <summary>
        /// Alliance tag.
        /// </summary>
        public string Tag;
    }
}
