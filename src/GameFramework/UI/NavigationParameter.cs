namespace MelraRel.Android.GameFramework.UI
{
    /// <summary>A named value handed to the screen navigated to or popped up.</summary>
    public class NavigationParameter
    {
        public NavigationParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }
}
