/// <summary>
/// Item-type bits (itemType) grouped by how the inventory compares an item with the worn gear:
/// Clipping holds the kinds that no avatar or quick slot takes (supply boxes, cash, mission
/// items, gold, skill points), which have no worn item to compare with (winInvenPooling).
/// </summary>
public enum gameInvenWearSlot
{
	Clipping	= (int)(itemType.supplyBox | itemType.cash | itemType.mission | itemType.gold | itemType.skillPoint),
};
