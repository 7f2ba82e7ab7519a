/// <summary>
/// Which horizontal edge SettleGO pins to x; NONE keeps x as the centre.
/// </summary>
public enum HorizontalAlign {
	NONE,
	LEFT,
	RIGHT
}
