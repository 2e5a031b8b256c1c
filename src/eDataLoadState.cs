/// <summary>
/// Progress states of a load, with Error as the failure outcome.
/// </summary>
public enum eDataLoadState
{
	Nothing,
	Loading,
	Loaded,
	Error
}
