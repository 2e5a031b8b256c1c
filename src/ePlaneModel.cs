/// <summary>
/// Plane categories; cPlane gives TourDeControle a fixed orientation.
/// </summary>
public enum ePlaneModel {  Unknow,
								Bombardier, Chasseur, ChasseurWW2, Experimental, GrosPorteur, Monomoteur, 
								TourDeControle, Helico, JetPrive, Dirigeable, Ufo};
