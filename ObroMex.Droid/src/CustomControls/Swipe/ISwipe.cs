namespace ObroMex.Droid.CustomControls.Swipe
{
    /// <summary>
    /// A row that can be swiped open; SwipeLinearLayout closes the open row through it.
    /// </summary>
    public interface ISwipe
    {
        void CloseSwipe();
    }
}
