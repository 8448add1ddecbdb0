/// <summary>
/// Sound clip names as enumerations: one effect clip and one environment clip.
/// </summary>
public enum SFXsClip { attackArrow }

public enum EnvSFXsClip { ambience }
