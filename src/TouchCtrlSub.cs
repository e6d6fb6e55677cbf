/// <summary>
/// Receiver interface for the start and the end of a touch.
/// </summary>
public interface TouchCtrlSub
{
    void OnTouchBegin();

    void OnTouchEnd();
}
