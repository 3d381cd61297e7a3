// Stand-in for Mono.Android's Android.App: Activity, ListActivity, Application, their attributes and
// Result. The host (Android.StandIn.Host) drives the lifecycle, the back stack and results.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.StandIn;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public bool NoHistory { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    public class Application : ContextWrapper
    {
        public Application()
        {
        }

        /// <summary>The constructor Android calls for the app's registered [Application] class.</summary>
        protected Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        /// <summary>The running application (a plain one when the host has not started the app).</summary>
        public static Context Context => Host.Application;

        public virtual void OnCreate()
        {
        }

        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
        }
    }

    internal enum LifeState
    {
        Initialized,
        Created,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed
    }

    public class Activity : ContextWrapper
    {
        internal LifeState State;
        internal Activity Caller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal bool DialogTheme;
        internal bool NoHistory;
        internal IMenu Menu;
        internal Action Navigation;
        internal readonly List<Tuple<int, Result, Intent>> PendingResults = new List<Tuple<int, Result, Intent>>();
        private View mContentView;
        private Window mWindow;

        public Intent Intent { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// IsFinishing is private in this stub, whereas Android's Activity exposes it publicly.
        /// </summary>
        private bool IsFinishing { get; set; }

        internal View ContentView => mContentView;

        public MenuInflater MenuInflater => new MenuInflater(this);

        public Window Window => mWindow ?? (mWindow = new Window(this));

        internal WindowManagerFlags WindowFlags => mWindow?.Flags ?? 0;

        public void SetTitle(int titleId)
        {
            Title = GetText(titleId);
        }

        public void SetFinishOnTouchOutside(bool finish)
        {
            // The device has no taps outside a window, so nothing can finish the activity that way.
        }

        public virtual void SetContentView(int layoutResID)
        {
            SetContentView(LayoutInflater.From(this).Inflate(layoutResID, null));
        }

        public virtual void SetContentView(View view)
        {
            mContentView = view;
        }

        public T FindViewById<T>(int id) where T : View
        {
            return mContentView?.FindViewById<T>(id);
        }

        public View FindViewById(int id)
        {
            return mContentView?.FindViewById(id);
        }

        public override void StartActivity(Intent intent)
        {
            Host.StartActivity(this, intent, -1);
        }

        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            Host.StartActivity(this, intent, requestCode);
        }

        /// <summary>
        /// fillInIntent, both flag masks and extraFlags are ignored in this stub; Android merges
        /// the fill-in intent into the sender's intent and applies the flags.
        /// </summary>
        public void StartIntentSenderForResult(IntentSender intent, int requestCode, Intent fillInIntent, ActivityFlags flagsMask, ActivityFlags flagsValues, int extraFlags)
        {
            Host.StartIntentSender(this, intent, requestCode);
        }

        public void SetResult(Result resultCode)
        {
            SetResult(resultCode, null);
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void Finish()
        {
            if (!IsFinishing)
            {
                IsFinishing = true;
                Host.Post(() => Host.FinishActivity(this));
            }
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public void RunOnUiThread(Action action)
        {
            Host.RunOnUiThread(action);
        }

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Host.RequestPermissions(this, permissions, requestCode);
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults)
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
        }

        internal void Perform(LifeState state)
        {
            State = state;
            switch (state)
            {
                // OnCreate always gets null in this stub, whereas Android passes the saved state
                // bundle when it recreates an activity.
                case LifeState.Created: OnCreate(null); break;
                case LifeState.Started: OnStart(); break;
                case LifeState.Resumed:
                    while (PendingResults.Count > 0)
                    {
                        var result = PendingResults[0];
                        PendingResults.RemoveAt(0);
                        OnActivityResult(result.Item1, result.Item2, result.Item3);
                    }
                    OnResume();
                    break;
                case LifeState.Paused: OnPause(); break;
                case LifeState.Stopped: OnStop(); break;
                case LifeState.Destroyed: OnDestroy(); break;
            }
        }
    }

    /// <summary>
    /// An activity whose content is one list, made on first use when no layout was set.
    /// </summary>
    public class ListActivity : Activity
    {
        public ListView ListView
        {
            get
            {
                if (ContentView == null)
                {
                    SetContentView(new ListView(this) { Id = Android.Resource.Id.List });
                }
                return FindViewById<ListView>(Android.Resource.Id.List);
            }
        }

        public IListAdapter ListAdapter
        {
            get => ListView.Adapter;
            set => ListView.Adapter = value;
        }
    }
}
