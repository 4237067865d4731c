// Stand-in for the AdColony video ad plugin: the type of a video zone. The scripts name the type
// and none of its values.
public enum ADCVideoZoneType { }
