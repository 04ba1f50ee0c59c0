/// <summary>
/// Four serializable enumerations for effect actions, rule conditions, how rules combine and
/// surface clamping, each with explicit numbers.
/// </summary>
[System.Serializable]
public enum Sui_FX_ActionType {
	none = 0,
	once = 1,
	repeat = 2,
}
[System.Serializable]
public enum Sui_FX_Rules {
	none = 0,
	isUnderWater = 1,
	isAboveWater = 2,
	isAtWaterSurface = 3,
	speedIsGreater = 4,
	speedIsLess = 5,
	waterDepthGreater = 6,
	waterDepthLess = 7,
}
[System.Serializable]
public enum Sui_FX_RuleModifiers {
	/// <summary>
	/// This member is zero, so an unset field of this type holds it.
	/// </summary>
	and = 0,
	or = 1,
}
[System.Serializable]
public enum Sui_FX_ClampType {
	none = 0,
	atSurface = 1,
	belowSurface = 2,
	aboveSurface = 3,
}
