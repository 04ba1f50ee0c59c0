/// <summary>
/// Serializable enumeration with five explicitly numbered options, zero through four.
/// </summary>
[System.Serializable]
public enum SMARTWATER {
	INDIE = 0,
	OPENGL11_1 = 1,
	OPENGL11_2 = 2,
	OPENGL20 = 3,
	SM_PRO = 4,
}
