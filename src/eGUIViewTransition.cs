/// <summary>
/// Ways of switching between GUI views: none, cross-fade or black fade.
/// </summary>
public enum eGUIViewTransition
{
		No,
		CrossFade,
		BlackFade,
}
