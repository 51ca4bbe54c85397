/*
 * The kinds of touch that TouchActionEventArgs.Type reports to TouchEffect's listeners.
 */
namespace TouchTracking
{
    public enum TouchActionType
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Exited,
        Cancelled
    }
}
