// Stand-in for Android itself: the host that starts the game's Activity. Filled in by the start's issue.
namespace Android.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
        }
    }
}
