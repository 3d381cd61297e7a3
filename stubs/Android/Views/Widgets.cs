// Stand-in for Mono.Android's Android.Widget views: text, buttons, images, switches, layouts and the date picker,
// keeping their state and raising their events as Android does.
using System;
using System.Text;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        private string mText = string.Empty;

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Raised on every Text assignment, as Android's text watchers are on setText.
        /// </summary>
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public string Text
        {
            get => mText;
            set
            {
                mText = value ?? string.Empty;
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs());
            }
        }

        /// <summary>
        /// Error is only stored here and listed by DescribeState, while Android's TextView also
        /// shows it as an icon and popup on the field.
        /// </summary>
        public string Error { get; set; }

        public int CompoundDrawablePadding { get; set; }

        public void SetText(int resId)
        {
            Text = Resources.GetString(resId);
        }

        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom)
        {
            // Drawing only: the icons beside the text are not shown on the device screen.
        }

        protected override void DescribeState(StringBuilder sb)
        {
            if (mText.Length > 0)
            {
                sb.Append(" \"").Append(mText).Append('"');
            }
            if (Error != null)
            {
                sb.Append(" error=\"").Append(Error).Append('"');
            }
            base.DescribeState(sb);
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// What typing does: the error shown on the field goes away and the text is set.
        /// </summary>
        public void EnterText(string text)
        {
            Error = null;
            Text = text;
        }

        protected override void DescribeState(StringBuilder sb)
        {
            if (Text.Length == 0)
            {
                sb.Append(" \"\"");
            }
            base.DescribeState(sb);
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public abstract class CompoundButton : Button
    {
        private bool mChecked;

        protected CompoundButton(Context context) : base(context)
        {
        }

        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>
        /// Setting a different value raises CheckedChange.
        /// </summary>
        public bool Checked
        {
            get => mChecked;
            set
            {
                if (mChecked != value)
                {
                    mChecked = value;
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                }
            }
        }

        public void Toggle()
        {
            Checked = !Checked;
        }

        /// <summary>
        /// A tap toggles the button, then raises Click.
        /// </summary>
        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        protected override void DescribeState(StringBuilder sb)
        {
            sb.Append(mChecked ? " [x]" : " [ ]");
            base.DescribeState(sb);
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }

        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ImageView : View
    {
        private Drawable mDrawable;
        private int mResId;

        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The image shown; one set by resource id is loaded from the resources when first asked for.
        /// </summary>
        public Drawable Drawable
        {
            get
            {
                if (mDrawable == null && mResId != 0)
                {
                    // The resource is loaded on the first read here, whereas Android's ImageView
                    // resolves it when SetImageResource is called.
                    mDrawable = Resources.GetDrawable(mResId);
                }
                return mDrawable;
            }
        }

        public void SetImageBitmap(Bitmap bm)
        {
            SetImageDrawable(bm == null ? null : new BitmapDrawable(Resources, bm));
        }

        public void SetImageDrawable(Drawable drawable)
        {
            mResId = 0;
            mDrawable = drawable;
        }

        public void SetImageResource(int resId)
        {
            mDrawable = null;
            mResId = resId;
        }

        protected override void DescribeState(StringBuilder sb)
        {
            if (mResId != 0)
            {
                sb.Append(" image=@").Append(Resources.GetResourceTypeName(mResId)).Append('/')
                    .Append(Resources.GetResourceEntryName(mResId));
            }
            else if (mDrawable is BitmapDrawable bitmap && bitmap.Bitmap != null)
            {
                sb.Append(" image=bitmap ").Append(bitmap.Bitmap.Width).Append('x').Append(bitmap.Bitmap.Height);
            }
            else if (mDrawable != null)
            {
                sb.Append(" image=").Append(mDrawable.GetType().Name);
            }
            base.DescribeState(sb);
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
        }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    /// <summary>
    /// The date a date picker shows; Month counts from 0, as on Android.
    /// </summary>
    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context)
        {
            var today = DateTime.Today;
            UpdateDate(today.Year, today.Month - 1, today.Day);
        }

        public DatePicker(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public int Year { get; private set; }

        public int Month { get; private set; }

        public int DayOfMonth { get; private set; }

        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            // The date is stored unchecked, whereas Android's picker normalizes it and keeps it
            // within its min and max dates. An impossible date such as month 1, day 30 (February
            // 30) makes the DateTime constructor in DescribeState throw.
            Year = year;
            Month = month;
            DayOfMonth = dayOfMonth;
        }

        protected override void DescribeState(StringBuilder sb)
        {
            sb.Append(' ').Append(new DateTime(Year, Month + 1, DayOfMonth).ToString("yyyy-MM-dd"));
            base.DescribeState(sb);
        }
    }
}
