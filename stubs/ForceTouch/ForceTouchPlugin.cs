// Stand-in for the ForceTouch plug-in (iOS 3D Touch): ForceTouchPlugin. This machine has no 3D Touch hardware.
public static class ForceTouchPlugin
{
    public static ForceTouchState GetForceTouchState()
    {
        return ForceTouchState.ForceTouchNotSupported;
    }
}
