/// <summary>
/// Two serializable enumerations, flow direction and effect kind, each numbered from zero.
/// </summary>
[System.Serializable]
public enum Suimono_FX_FlowType {
	inward = 0,
	outward = 1,
}
[System.Serializable]
public enum Sui_FX_System {
	none = 0,
	bubbles = 1,
	rings = 2,
	ringfoam = 3,
	splash = 4,
	splashdrops = 5,
}
