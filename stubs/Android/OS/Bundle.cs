// Stand-in for Android's android.os.Bundle: the keyed values of a billing request and of its answer.
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void PutString(string key, string value)
        {
            values[key] = value;
        }

        public void PutInt(string key, int value)
        {
            values[key] = value;
        }

        public string GetString(string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? value as string : null;
        }

        public int GetInt(string key)
        {
            object value;
            return values.TryGetValue(key, out value) && value is int ? (int)value : 0;
        }
    }
}
