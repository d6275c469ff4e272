// Stand-in for the ForceTouch plug-in (iOS 3D Touch): ForceTouchState.
public enum ForceTouchState
{
    ForceTouchNotSupported,
}
