namespace VALROVIA.Core
{
    /// <summary>
    /// Something whose whole state can be taken out and put back, for saving and restoring it.
    /// </summary>
    public interface IStateable<T>
    {
        T GetState();
        void SetState(T state);
    }
}
