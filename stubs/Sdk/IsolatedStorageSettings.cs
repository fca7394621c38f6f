// Stand-in for the Windows Phone 8 SDK's IsolatedStorageSettings: one dictionary of the app's
// objects, written by Save to a file in the app's isolated store and read back at the next start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        const string File = "__ApplicationSettings";
        static readonly JsonSerializerOptions Json = new() { IncludeFields = true };
        internal static IsolatedStorageSettings settings;
        readonly Dictionary<string, object> values = new();

        /// <summary>Each key hands back the same object until the next start.</summary>
        public static IsolatedStorageSettings ApplicationSettings => settings ??= Load();

        public bool TryGetValue<T>(string key, out T value)
        {
            bool found = values.TryGetValue(key, out var o);
            value = found ? (T)o : default;
            return found;
        }

        public void Add(string key, object value) => values.Add(key, value);
        public bool Remove(string key) => values.Remove(key);

        /// <summary>Each value is kept as its type's name and its JSON.</summary>
        public void Save()
        {
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            using var file = store.OpenFile(File, FileMode.Create);
            JsonSerializer.Serialize(file, values.ToDictionary(v => v.Key, v => new[] { v.Value.GetType().AssemblyQualifiedName, JsonSerializer.Serialize(v.Value, v.Value.GetType(), Json) }));
        }

        static IsolatedStorageSettings Load()
        {
            var loaded = new IsolatedStorageSettings();
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            if (store.FileExists(File))
                using (var file = store.OpenFile(File, FileMode.Open))
                    foreach (var v in JsonSerializer.Deserialize<Dictionary<string, string[]>>(file))
                        loaded.values[v.Key] = JsonSerializer.Deserialize(v.Value[1], Type.GetType(v.Value[0]), Json);
            return loaded;
        }
    }
}
