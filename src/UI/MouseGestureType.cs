namespace MintPadCore.UI
{
    /// <summary>
    /// Direction of a finished touch stroke.
    /// </summary>
    public enum MouseGestureType
    {
        LEFT,
        RIGHT,
        UP,
        DOWN
    }
}
