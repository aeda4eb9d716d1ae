namespace NordaLin.Presentation
{
    public interface IView
    {
        void Show();
        bool ShowDialog();
        void Close();
    }
}
