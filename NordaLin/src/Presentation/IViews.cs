namespace NordaLin.Presentation
{
    public interface IMainView : IView
    {
    }

    public interface IConsoleView : IView
    {
    }

    public interface ISettingsView : IView
    {
    }

    public interface IOpenFileView : IView
    {
        /// <summary>
        /// Set: the folder the dialog starts in; get: the chosen file.
        /// </summary>
        string Path { get; set; }
        void SetTitle(string title);
        void SetFilter(string filter);
    }
}
