namespace Weltavex
{
    /// <summary>
    /// What a recognized swipe hands to its callback.
    /// </summary>
    public class WSwipeData
    {
        public WInputController.Direction4Enum direction4;
    }
}
