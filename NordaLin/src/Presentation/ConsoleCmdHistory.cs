/*
 * Keeps up to 10 distinct console commands in an observable list. The list is filled from a text
 * file, one command per line, when the object is built, and the file is rewritten after each new
 * entry.
 */
using System.Collections.ObjectModel;
using IO = System.IO;

namespace NordaLin.Presentation
{
    class ConsoleCmdHistory : IConsoleCmdHistory
    {
        public ObservableCollection<string> Items { get; } = new ObservableCollection<string>();
        private readonly string _path;

        public ConsoleCmdHistory(string path)
        {
            this._path = path;
            LoadFromFile();
        }

        public void Add(string cmdText)
        {
            // A duplicate returns early, so it keeps its old position and nothing is saved.
            if(Items.Contains(cmdText))
            { return; }

            Items.Add(cmdText);
            // Adding an 11th distinct command removes index 0, the oldest.
            while (Items.Count > 10)
                Items.RemoveAt(0);
            SaveToFile();
        }

        private void SaveToFile()
        {
            IO.File.WriteAllLines(_path, Items);
        }

        private void LoadFromFile()
        {
            if(!IO.File.Exists(_path)) { return; }
            foreach (var line in IO.File.ReadLines(_path))
            {
                Items.Add(line);
            }
        }
    }
}
