/// <summary>
/// Categories that group items in the inventory.
/// </summary>
public enum ItemInventoryCategory
{
    Special,
    Legends,
    Envelopes,
    War,
    Resource,
    Equipment
}
