// Stand-in for Mono.Android's Android.App dialogs (Dialog, DatePickerDialog) and AndroidX.AppCompat's
// AlertDialog with its Builder. A shown dialog is on the device screen until it is dismissed.
using System;
using System.Collections.Generic;
using System.Text;
using Android.Content;
using Android.StandIn;
using Android.Views;

namespace Android.App
{
    public class Dialog : Java.Lang.Object
    {
        public Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public bool IsShowing { get; private set; }

        internal bool Cancelable { get; private set; } = true;

        internal string TitleText { get; private set; }

        /// <summary>The view set as the dialog's content, if any.</summary>
        internal View ContentView { get; set; }

        public void SetCancelable(bool flag)
        {
            Cancelable = flag;
        }

        public void SetTitle(string title)
        {
            TitleText = title;
        }

        public virtual void Show()
        {
            if (!IsShowing)
            {
                IsShowing = true;
                Host.ShowDialog(this);
            }
        }

        public virtual void Dismiss()
        {
            if (IsShowing)
            {
                IsShowing = false;
                Host.DismissDialog(this);
            }
        }

        public void Cancel()
        {
            // The platform's Cancel also notifies a cancel listener before dismissing. No such
            // listener exists here.
            Dismiss();
        }

        internal virtual void Describe(StringBuilder sb)
        {
            if (TitleText != null)
            {
                sb.AppendLine("  title: " + TitleText);
            }
            ContentView?.Describe(sb, 2);
        }

        /// <summary>Presses a button: -1 positive, -2 negative, -3 neutral. False when there is none.</summary>
        internal virtual bool Press(int which)
        {
            return false;
        }

        /// <summary>Chooses item n of the dialog's list. False when there is none.</summary>
        internal virtual bool Choose(int n)
        {
            return false;
        }
    }

    /// <summary>
    /// Here this derives from AndroidX's AlertDialog, while the platform's DatePickerDialog derives
    /// from Android.App.AlertDialog, so a type test against either class gives a different answer
    /// on a device.
    /// </summary>
    public class DatePickerDialog : AndroidX.AppCompat.App.AlertDialog
    {
        private readonly EventHandler<DateSetEventArgs> mCallBack;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int month, int dayOfMonth) : base(context)
        {
            mCallBack = callBack;
            UpdateDate(year, month, dayOfMonth);
            // The button texts are fixed English strings here. The platform takes them from its
            // own localized resources.
            SetButton(-1, "OK", null);
            SetButton(-2, "Cancel", null);
        }

        /// <summary>The date shown; month counts from 0, as on Android.</summary>
        public DateTime Date { get; private set; }

        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            Date = new DateTime(year, month + 1, dayOfMonth);
        }

        internal override bool Press(int which)
        {
            if (which == -1)
            {
                mCallBack?.Invoke(this, new DateSetEventArgs(Date));
            }
            return base.Press(which);
        }

        internal override void Describe(StringBuilder sb)
        {
            sb.AppendLine("  date picker: " + Date.ToString("yyyy-MM-dd"));
            base.Describe(sb);
        }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DateTime date)
            {
                Date = date;
            }

            public DateTime Date { get; }
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AlertDialog : Android.App.Dialog
    {
        private readonly Dictionary<int, Tuple<string, EventHandler<DialogClickEventArgs>>> mButtons = new Dictionary<int, Tuple<string, EventHandler<DialogClickEventArgs>>>();
        private string[] mItems;
        private EventHandler<DialogClickEventArgs> mItemsHandler;
        private string mMessage;

        protected AlertDialog(Context context) : base(context)
        {
        }

        internal void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            mButtons[whichButton] = Tuple.Create(text, handler);
        }

        internal override void Describe(StringBuilder sb)
        {
            base.Describe(sb);
            if (mMessage != null)
            {
                sb.AppendLine("  message: " + mMessage);
            }
            for (int i = 0; mItems != null && i < mItems.Length; i++)
            {
                sb.AppendLine("  item " + i + ": " + mItems[i]);
            }
            foreach (var which in new[] { -1, -3, -2 })
            {
                if (mButtons.TryGetValue(which, out var button))
                {
                    sb.AppendLine("  button " + (which == -1 ? "positive" : which == -2 ? "negative" : "neutral") + ": " + button.Item1);
                }
            }
        }

        internal override bool Press(int which)
        {
            if (!mButtons.TryGetValue(which, out var button))
            {
                return false;
            }
            button.Item2?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
            return true;
        }

        internal override bool Choose(int n)
        {
            if (mItems == null || n < 0 || n >= mItems.Length)
            {
                return false;
            }
            mItemsHandler?.Invoke(this, new DialogClickEventArgs(n));
            Dismiss();
            return true;
        }

        public class Builder
        {
            private readonly Context mContext;
            private readonly List<Action<AlertDialog>> mSteps = new List<Action<AlertDialog>>();

            public Builder(Context context)
            {
                mContext = context;
            }

            public Builder SetTitle(string title) => Add(d => d.SetTitle(title));

            public Builder SetMessage(string message) => Add(d => d.mMessage = message);

            public Builder SetCancelable(bool cancelable) => Add(d => d.SetCancelable(cancelable));

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) => Add(d =>
            {
                d.mItems = items;
                d.mItemsHandler = handler;
            });

            /// <summary>
            /// The library's Builder also has SetNegativeButton and SetNeutralButton, among others.
            /// This one can set only the positive button.
            /// </summary>
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Add(d => d.SetButton(-1, text, handler));

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(mContext);
                foreach (var step in mSteps)
                {
                    step(dialog);
                }
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }

            private Builder Add(Action<AlertDialog> step)
            {
                mSteps.Add(step);
                return this;
            }
        }
    }
}
