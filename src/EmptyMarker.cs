/// <summary>
/// A class with no fields or behaviour, only an empty public constructor.
/// </summary>
internal class EmptyMarker
{
	
	public EmptyMarker()
	{
	}
}
