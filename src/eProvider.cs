/// <summary>
/// Choices of map provider, identified by name.
/// </summary>
public enum eProvider
{
	GoogleMaps,
	GoogleMapsKey,
	VirtualEarth,
	Nokia,
	ViaMichelin,
	MapRequest
};
