namespace MintPadCore.UI
{
    /// <summary>
    /// Kind of touch event recorded in a MouseEvent.
    /// </summary>
    public enum MouseEventType
    {
        DOWN,
        MOVE,
        UP
    }
}
