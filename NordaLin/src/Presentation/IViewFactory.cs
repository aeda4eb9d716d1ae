namespace NordaLin.Presentation
{
    internal interface IViewFactory
    {
        IConsoleView ConsoleView(ConsoleVM m);
        ISettingsView SettingsView(SettingsVM m);
        IOpenFileView OpenFileView();
    }
}
