/// <summary>
/// Two serializable enumerations, trigger kinds and controller kinds, each numbered from zero.
/// </summary>
[System.Serializable]
public enum Sui_Demo_TriggerType {
	switchtovehicle = 0,
	watersurface = 1,
}
[System.Serializable]
public enum Sui_Demo_ControllerType {
	none = 0,
	character = 1,
	boat = 2,
}
