// Stand-in for the TapticPlugin haptics plug-in: there is no vibration motor here, so Impact does nothing.
namespace TapticPlugin
{
    public enum ImpactFeedback
    {
        Light
    }

    public static class TapticManager
    {
        public static void Impact(ImpactFeedback feedback) { }
    }
}
