// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices.Guide: the phone's message box and keyboard dialogs, shown on the console (answer read from standard input).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        private static volatile bool isVisible;

        public static bool IsVisible
        {
            get { return isVisible; }
        }

        // The answer is a button number; no answer (or not a button's number) closes it with no button (null).
        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            var names = buttons.ToList();
            Console.WriteLine("[Guide] " + title + ": " + text);
            Console.WriteLine("[Guide]   " + string.Join("  ", names.Select((name, i) => "[" + i + "] " + name)));
            Console.WriteLine("[Guide]   type a button number (nothing: close with no button)");
            return Show(line =>
            {
                int button;
                return int.TryParse(line, out button) && button >= 0 && button < names.Count ? (object)button : null;
            }, callback, state);
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)End(result);
        }

        // The answer is the typed line; with no input the default text stays.
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            Console.WriteLine("[Guide] " + title + ": " + description + " [" + defaultText + "]");
            Console.WriteLine("[Guide]   type a line (no input: keep the text in brackets)");
            return Show(line => line ?? defaultText, callback, state);
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return (string)End(result);
        }

        // From a terminal the answer is awaited on a background thread, so the game keeps running; from redirected input it is read
        // at once, and only if a line (or the end) is there already.
        private static IAsyncResult Show(Func<string, object> answerFor, AsyncCallback callback, object state)
        {
            var result = new DialogResult(state);
            isVisible = true;
            if (Console.IsInputRedirected)
            {
                result.CompletedSynchronously = true;
                Close(result, answerFor(InputWaiting() ? Console.In.ReadLine() : null), callback);
            }
            else
            {
                new Thread(() => Close(result, answerFor(Console.In.ReadLine()), callback)) { IsBackground = true }.Start();
            }
            return result;
        }

        private static void Close(DialogResult result, object answer, AsyncCallback callback)
        {
            result.Answer = answer;
            isVisible = false;
            result.Done.Set();
            if (callback != null)
            {
                callback(result);
            }
        }

        private static object End(IAsyncResult result)
        {
            result.AsyncWaitHandle.WaitOne();
            return ((DialogResult)result).Answer;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int Fd;
            public short Events;
            public short Revents;
        }

        [DllImport("libc")]
        private static extern int poll(ref PollFd fd, ulong count, int timeout);

        // Whether standard input has a line or its end waiting (POLLIN on fd 0, without waiting).
        private static bool InputWaiting()
        {
            var fd = new PollFd { Fd = 0, Events = 1 };
            return poll(ref fd, 1, 0) > 0;
        }

        private class DialogResult : IAsyncResult
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);

            public DialogResult(object state)
            {
                AsyncState = state;
            }

            public object Answer;

            public object AsyncState { get; private set; }

            public WaitHandle AsyncWaitHandle
            {
                get { return Done; }
            }

            public bool CompletedSynchronously { get; set; }

            public bool IsCompleted
            {
                get { return Done.WaitOne(0); }
            }
        }
    }
}
