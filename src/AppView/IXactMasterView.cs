namespace AppView
{
    /// <summary>
    /// A screen the main window shows in its content area. Activate runs each time it is shown.
    /// </summary>
    public interface IXactMasterView
    {
        void Activate() { }
    }
}
