/// <summary>
/// Levels of information display: none, full or minimal.
/// </summary>
public enum eDisplayInfoState
{
		No,
		Info,
		MinimalInfo
}
