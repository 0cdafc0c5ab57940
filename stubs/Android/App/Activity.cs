// Stand-in for Android's android.app.Activity: one screen of an app; Android (the host) calls its lifecycle through Perform…; StartActivity prints what it would open.
using System;

namespace Android.App
{
    public class Activity : Android.Content.Context
    {
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnResume()
        {
        }

        // What Android calls when it creates, pauses and resumes the Activity.
        public void PerformCreate(Android.OS.Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        public void PerformPause()
        {
            OnPause();
        }

        public void PerformResume()
        {
            OnResume();
        }

        public void StartActivity(Android.Content.Intent intent)
        {
            Console.WriteLine("[Android] would open: " + intent);
        }
    }
}
