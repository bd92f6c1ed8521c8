//--------------------------------------------------
// Class ADCVideoZone<br>
//--------------------------------------------------
public class ADCVideoZone
{
    //----------------------------------------------------------------
    // ADC data<br>
    //----------------------------------------------------------------
    public ADCVideoZoneType zoneType;
	/// <summary>
	/// Identifier supplied at construction.
	/// </summary>
	public string zoneId	= string.Empty;

	/// <summary>
	/// Stores the identifier and type exactly as given.
	/// </summary>
	public ADCVideoZone( string newZoneId, ADCVideoZoneType newVideoZoneType)
	{
		zoneId = newZoneId;
		zoneType = newVideoZoneType;
	}

}
