using System.Collections.ObjectModel;

namespace NordaLin.Presentation
{
    public interface IConsoleCmdHistory
    {
        ObservableCollection<string> Items { get; }
        void Add(string cmdText);
    }
}
