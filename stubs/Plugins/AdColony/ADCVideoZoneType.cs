// Stand-in for AdColony's ADCVideoZoneType (zone kinds of the AdColony sample); no ads are shown.
public enum ADCVideoZoneType { None, Interstitial, V4VC }
