namespace SolleTia.BackEnd
{
    /// <summary>
    /// Whether the free hero rotation has been received from the back end.
    /// </summary>
    public enum RotationState
    {
        NotGetted,
        Getted,
        NotAbleToBeGetted,
    }
}
