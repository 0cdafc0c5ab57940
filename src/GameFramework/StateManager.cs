using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MelraRel.Android.GameFramework
{
    /// <summary>
    /// A named store of keyed values that survives a restart, kept in the file
    /// &lt;data&gt;/RoundyPop/&lt;name&gt;.json, where &lt;data&gt; is $XDG_DATA_HOME, else ~/.local/share.
    /// Set keeps the object itself and Save writes what the store holds at that moment. A value read from the
    /// file stays JSON until Get&lt;T&gt; turns it into a T, which the store then keeps in its place.
    /// XNA's Vector2, Vector3 and Point go through their type converters ("1.5, 2") and come back whole.
    /// </summary>
    public class StateManager
    {
        private const string SharedName = "Shared";

        private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace
        });

        private static StateManager shared;

        private readonly string path;

        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public StateManager(string name)
        {
            path = GetPath(name);
            if (File.Exists(path))
            {
                foreach (JProperty property in JObject.Parse(File.ReadAllText(path)).Properties())
                {
                    values[property.Name] = property.Value;
                }
            }
        }

        /// <summary>
        /// The game's own store, read from its file at its first use.
        /// </summary>
        public static StateManager Shared
        {
            get
            {
                if (shared == null)
                {
                    shared = new StateManager(SharedName);
                }
                return shared;
            }
        }

        /// <summary>
        /// The game's folder under the user's data folder: &lt;data&gt;/RoundyPop.
        /// </summary>
        internal static string DataFolder
        {
            get
            {
                string data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
                if (string.IsNullOrEmpty(data))
                {
                    data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share");
                }
                return Path.Combine(data, "RoundyPop");
            }
        }

        private static string GetPath(string name)
        {
            return Path.Combine(DataFolder, name + ".json");
        }

        /// <summary>
        /// The value under the key, or default(T) when the store has none.
        /// </summary>
        public T Get<T>(string key)
        {
            object value;
            if (!values.TryGetValue(key, out value))
            {
                return default(T);
            }
            JToken token = value as JToken;
            if (token != null)
            {
                value = token.ToObject<T>(serializer);
                values[key] = value;
            }
            return (T)value;
        }

        public void Set<T>(string key, T value)
        {
            values[key] = value;
        }

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        public void Remove(string key)
        {
            values.Remove(key);
        }

        public void Clear()
        {
            values.Clear();
        }

        /// <summary>
        /// Writes every value as it is now to the store's file.
        /// </summary>
        public void Save()
        {
            JObject json = new JObject();
            foreach (KeyValuePair<string, object> pair in values)
            {
                json[pair.Key] = pair.Value == null ? JValue.CreateNull() : JToken.FromObject(pair.Value, serializer);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, json.ToString(Formatting.None));
        }
    }
}
