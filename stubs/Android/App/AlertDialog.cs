// Stand-in for Android's android.app.AlertDialog and its Builder: a dialog that prints its title, message and buttons when shown.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.App
{
    public class AlertDialog
    {
        private readonly Builder builder;

        private AlertDialog(Builder builder)
        {
            this.builder = builder;
        }

        public event EventHandler DismissEvent;

        public void Show()
        {
            Console.WriteLine("[Android] dialog: " + builder.Title);
            Console.WriteLine("[Android]   " + builder.Message);
            Console.WriteLine("[Android]   buttons: " + string.Join(", ", builder.Buttons));
        }

        public void Dismiss()
        {
            if (DismissEvent != null)
            {
                DismissEvent(this, EventArgs.Empty);
            }
        }

        public class Builder
        {
            internal string Title;
            internal string Message;
            internal readonly List<string> Buttons = new List<string>();

            public Builder(Context context)
            {
            }

            public AlertDialog Create()
            {
                return new AlertDialog(this);
            }

            public Builder SetTitle(string title)
            {
                Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                Message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                Buttons.Add(text);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                Buttons.Add(text);
                return this;
            }
        }
    }
}
