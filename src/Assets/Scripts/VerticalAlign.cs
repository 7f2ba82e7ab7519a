/// <summary>
/// Which vertical edge SettleGO pins to y; NONE keeps y as the centre.
/// </summary>
public enum VerticalAlign {
	NONE,
	TOP,
	BOTTOM
}
