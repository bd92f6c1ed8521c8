/// <summary>
/// Quality of the texture atlases in use.
/// </summary>
public enum AtlasQualityModes
{
	Low,
	High
}
