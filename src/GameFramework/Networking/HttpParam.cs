namespace MelraRel.Android.GameFramework.Networking
{
    /// <summary>
    /// A field of a form posted to a game service.
    /// </summary>
    public class HttpParam
    {
        public HttpParam(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }
    }
}
