/// <summary>
/// Six single-bit kinds from 0x01 to 0x20, with none as 0.
/// </summary>
public enum objTypeSNG
{
	none		= 0,
	farm			= 0x01,
	building		= 0x02,
	decorate		= 0x04,
	zoneIcon		= 0x08,
	type05			= 0x10,
	type06			= 0x20,
};
