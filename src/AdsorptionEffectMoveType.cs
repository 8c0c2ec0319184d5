/// <summary>
/// Path an absorption effect takes to its target (AdsorptionEffectParam).
/// </summary>
public enum AdsorptionEffectMoveType
{
	/// <summary>Bulges by a sine of the curve value.</summary>
	Sin,
	/// <summary>Two damped half-waves.</summary>
	Sin2X,
	/// <summary>Four damped half-waves.</summary>
	Sin4X,
	/// <summary>A parabola through the offset.</summary>
	Force_Simple,
	/// <summary>Falls to a low point, then rises to the target.</summary>
	Force_Stable,
}
