// Stand-in for Android itself: it creates the game's Activity and calls its lifecycle as a phone would (create; pause and resume with the window's focus; pause when the window closes).
using System;
using System.Runtime.InteropServices;
using MelraRel.PopStar;

namespace Android.Host
{
    public static class Program
    {
        private const int SdlWindowEvent = 0x200;
        private const byte SdlFocusGained = 12;
        private const byte SdlFocusLost = 13;

        private static BubbleActivity activity;
        private static EventFilter focusWatch;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int EventFilter(IntPtr userdata, IntPtr sdlEvent);

        [DllImport("libSDL2-2.0.so.0")]
        private static extern void SDL_AddEventWatch(EventFilter filter, IntPtr userdata);

        public static void Main(string[] args)
        {
            activity = new BubbleActivity();
            // SDL reports the focus here before MonoGame sees it, so the Activity pauses or resumes first and the game is
            // deactivated or activated once, by the pause or the resume.
            focusWatch = OnWindowEvent;
            SDL_AddEventWatch(focusWatch, IntPtr.Zero);

            // Android resumes an Activity right after creating it; here it resumes only when the
            // window gains focus.
            activity.PerformCreate(null);
            // The window has closed (Game.Run returned): the app leaves the screen.
            activity.PerformPause();
        }

        private static int OnWindowEvent(IntPtr userdata, IntPtr sdlEvent)
        {
            if (Marshal.ReadInt32(sdlEvent) == SdlWindowEvent)
            {
                switch (Marshal.ReadByte(sdlEvent, 12))
                {
                    case SdlFocusLost:
                        activity.PerformPause();
                        break;
                    case SdlFocusGained:
                        activity.PerformResume();
                        break;
                }
            }
            return 1;
        }
    }
}
