/// <summary>
/// Two enums list display ad sizes, each with a Description of its dimensions, and view types.
/// </summary>
public enum TapjoyDisplayAdSize {
	[System.ComponentModel.Description ("320x50")]
	SIZE_320X50,
	[System.ComponentModel.Description ("640x100")]
	SIZE_640X100,
	[System.ComponentModel.Description ("768x90")]
	SIZE_768X90
}

public enum TapjoyViewType {
  OFFERWALL,
  FULL_SCREEN_AD,
  VIDEO_AD
}
