/// <summary>
/// State icons for a plane; cPlane.SetStateIcon hides the icon for No.
/// </summary>
public enum ePlaneIconState
{
		No,
Rond,
RondPointille,
Cible,
Star,
Star2,
Hexagone
}
