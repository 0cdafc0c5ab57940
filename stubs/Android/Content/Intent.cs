// Stand-in for Android's android.content.Intent and IntentUriType: a request to open a link, the store or an e-mail (Activity.StartActivity prints it).
using System.Collections.Generic;
using System.Linq;

namespace Android.Content
{
    public enum IntentUriType
    {
        None = 0
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";

        /// <summary>
        /// Extras are kept in a list, so putting a name twice keeps both here, while Android's
        /// extras replace the earlier value.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> extras = new List<KeyValuePair<string, string>>();

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; private set; }

        public string Data { get; private set; }

        public string Type { get; private set; }

        // A plain uri (such as "market://details?id=…") parses to an intent that views it.
        public static Intent ParseUri(string uri, IntentUriType flags)
        {
            return new Intent(ActionView) { Data = uri };
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            extras.Add(new KeyValuePair<string, string>(name, value));
            return this;
        }

        public Intent PutExtra(string name, Android.OS.IParcelable value)
        {
            // Only the text of the parcelable is kept here; Android stores the object itself.
            extras.Add(new KeyValuePair<string, string>(name, value.ToString()));
            return this;
        }

        public Intent PutExtra(string name, string[] value)
        {
            extras.Add(new KeyValuePair<string, string>(name, string.Join(", ", value)));
            return this;
        }

        public override string ToString()
        {
            var parts = new List<string> { Action };
            if (Data != null)
            {
                parts.Add(Data);
            }
            if (Type != null)
            {
                parts.Add("type=" + Type);
            }
            parts.AddRange(extras.Select(e => e.Key + "=" + e.Value));
            return string.Join(" ", parts);
        }
    }
}
