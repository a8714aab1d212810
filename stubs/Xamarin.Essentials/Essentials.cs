// Stand-in for the phone's side of Xamarin.Essentials (the served package throws
// NotImplementedInReferenceAssemblyException off a phone). Preferences and SecureStorage keep
// their values in a file in the local application-data folder, so they survive a restart as on
// a phone; Browser prints the address it would open.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    class KeyValueFile
    {
        readonly string name;

        public KeyValueFile(string name)
        {
            this.name = name;
        }

        string FilePath
        {
            get
            {
                var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
                return Path.Combine(folder, name);
            }
        }

        public Dictionary<string, string> Read()
        {
            lock (this)
            {
                return File.Exists(FilePath)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, string>();
            }
        }

        public void Change(Action<Dictionary<string, string>> change)
        {
            lock (this)
            {
                var values = Read();
                change(values);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            }
        }
    }

    public static class Preferences
    {
        static readonly KeyValueFile file = new KeyValueFile("preferences.json");

        public static string Get(string key, string defaultValue)
        {
            return file.Read().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void Set(string key, string value)
        {
            file.Change(values => values[key] = value);
        }

        public static bool ContainsKey(string key)
        {
            return file.Read().ContainsKey(key);
        }

        public static void Remove(string key)
        {
            file.Change(values => values.Remove(key));
        }
    }

    public static class SecureStorage
    {
        /// <summary>
        /// Values are written here as plain JSON text in the application-data folder, unlike
        /// Xamarin.Essentials, which encrypts SecureStorage values with the platform keystore.
        /// </summary>
        static readonly KeyValueFile file = new KeyValueFile("securestorage.json");

        public static Task<string> GetAsync(string key)
        {
            return Task.FromResult(file.Read().TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            file.Change(values => values[key] = value);
            return Task.CompletedTask;
        }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine("browser: " + uri);
            return Task.CompletedTask;
        }
    }
}
