// Stand-in of Silverlight's IsolatedStorageSettings: a key to value store of strings that Save()
// writes to a file in the user's isolated storage, read back at the next start.
using System.Collections.Generic;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        const string FileName = "ApplicationSettings.txt";
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        IsolatedStorageSettings()
        {
            using IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            if (store.FileExists(FileName))
            {
                using StreamReader reader = new StreamReader(store.OpenFile(FileName, FileMode.Open));
                for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
                {
                    string[] pair = line.Split('\t', 2);
                    values[pair[0]] = pair[1];
                }
            }
        }

        public static IsolatedStorageSettings ApplicationSettings { get; } = new IsolatedStorageSettings();

        /// <summary>Throws KeyNotFoundException for a key it does not hold.</summary>
        public object this[string key]
        {
            get => values[key];
            set => values[key] = value;
        }

        /// <summary>Throws ArgumentException for a key it holds.</summary>
        public void Add(string key, object value) => values.Add(key, value);

        public void Save()
        {
            using IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            using StreamWriter writer = new StreamWriter(store.CreateFile(FileName));
            foreach (KeyValuePair<string, object> pair in values)
            {
                writer.WriteLine(pair.Key + "\t" + pair.Value);
            }
        }
    }
}
