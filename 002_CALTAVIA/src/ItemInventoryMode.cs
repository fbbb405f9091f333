/// <summary>
/// Modes the item inventory runs in: own items, user input or store.
/// </summary>
public enum ItemInventoryMode
{
    MyItems,
    UserInput,
    Store
}
