/// <summary>
/// Implemented by types that are given VIP level definitions.
/// </summary>
public interface HasVipDefinitionLevels
{
	void SetLevels(VipLevelDefinition[] levels);
}
