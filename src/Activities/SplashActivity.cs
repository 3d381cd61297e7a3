/*
 * Launcher screen that plays a GIF and, on the first run only, asks for a language before moving
 * on to MainActivity. A shared-preferences flag decides the path. When the flag is unset, OnCreate
 * opens LanguageSettingDialogActivity. OnActivityResult then applies the chosen locale, shows a
 * message, and loads the matching sample profile from assets into the database on a background
 * task; only after that does it set the flag and start MainActivity. When the flag is set,
 * OnCreate starts MainActivity straight away. NoHistory keeps the splash out of the back stack,
 * and OnStart and OnStop start and stop the animation as the screen becomes visible or hidden.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using docxresumecreator.Constants;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.Services;
using docxresumecreator.Utilities;
using docxresumecreator.ViewModels;
using Felipecsl.GifImageViewLibrary;
using System;
using System.IO;
using System.Threading.Tasks;
using Environment = System.Environment;
using Path = System.IO.Path;
using Android.Content.PM;

namespace docxresumecreator.Activities
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", MainLauncher = true, NoHistory = true, 
        ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = 
        Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class SplashActivity : AppCompatLocaleActivity, GifImageView.IOnFrameAvailableListener
    {
        private ProfileStorageService mProfileStorageService;
        /// <summary>
        /// Read by OnFrameAvailable; while it is false each frame is passed through unblurred.
        /// </summary>
        private bool                  mShouldBlur;
        private Blur                  mBlur;
        private GifImageView          mGif;
        private DatabaseRepositoryViewModel mDatabaseRepositoryViewModel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.splash_activity);

            this.mGif = FindViewById<GifImageView>(Resource.Id.gif);
            this.mProfileStorageService = new ProfileStorageService();
            this.mDatabaseRepositoryViewModel = new DatabaseRepositoryViewModel();

            // Setup gif animation
            this.mGif.OnFrameAvailableListener = this;
            // A single Blur helper is created here and reused for every frame.
            this.mBlur = Utilities.Blur.NewInstance(this);

            // The raw GIF is read fully into memory because SetBytes takes a byte array; the using
            // block closes the resource stream once the copy is made.
            using (var stream = Resources.OpenRawResource(Resource.Raw.delmarva))
            {
                var gifByteArray = ConvertByteArray(stream);
                this.mGif.SetBytes(gifByteArray);
            }


            if (this.CheckSplashActivityStart() == false)
            {
                // Language setting dialog
                var languageSettingDialogIntent = new Intent(this, typeof(LanguageSettingDialogActivity));
                this.StartActivityForResult(languageSettingDialogIntent, Constant.LANGUAGE_SETTING_DIALOG_REQUEST_CODE);
            }
            else
            {
                this.StartMainActivity();
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result result, Intent data)
        {
            base.OnActivityResult(requestCode, result, data);

            // Anything other than an Ok result from the language dialog is ignored here.
            if (requestCode == Constant.LANGUAGE_SETTING_DIALOG_REQUEST_CODE && result == Result.Ok)
            {
                var textView = FindViewById<TextView>(Resource.Id.languate_setting_text_view);

                // The dialog reports the language as the drawable id of the tapped flag, -1 if the
                // extra is missing; the same id picks both the locale here and the sample asset
                // below.
                var flagResouceId = data.GetIntExtra(Constant.LANGUAGE_FLAG_RESOUCE_ID, -1);
                switch (flagResouceId)
                {
                    case Resource.Drawable.english:
                        App.mLocaleManager.SetNewLocale(this, Constant.ENGLISH);
                        textView.Text = this.Resources.GetString(Resource.String.sample_profile_english_text);
                        break;

                    case Resource.Drawable.vietnamese:
                        App.mLocaleManager.SetNewLocale(this, Constant.VIETNAMESE);
                        textView.Text = this.Resources.GetString(Resource.String.sample_profile_vietnamese_text);
                        break;

                    case Resource.Drawable.spanish:
                        App.mLocaleManager.SetNewLocale(this, Constant.SPAINISH);
                        textView.Text = this.Resources.GetString(Resource.String.sample_profile_spanish_text);
                        break;

                    case Resource.Drawable.hindi:
                        App.mLocaleManager.SetNewLocale(this, Constant.HINDI);
                        textView.Text = this.Resources.GetString(Resource.String.sample_profile_hindi_text);
                        break;

                    case Resource.Drawable.japanese:
                        App.mLocaleManager.SetNewLocale(this, Constant.JAPANESE);
                        textView.Text = this.Resources.GetString(Resource.String.sample_profile_japanese_text);
                        break;

                    case Resource.Drawable.korean:
                        App.mLocaleManager.SetNewLocale(this, Constant.KOREAN);
                        textView.Text = this.Resources.GetString(Resource.String.profile_korean_text);
                        break;

                    case Resource.Drawable.french:
                        App.mLocaleManager.SetNewLocale(this, Constant.FRENCH);
                        textView.Text = this.Resources.GetString(Resource.String.sample_profile_french_text);
                        break;

                    case Resource.Drawable.russian:
                        App.mLocaleManager.SetNewLocale(this, Constant.RUSSIAN);
                        textView.Text = this.Resources.GetString(Resource.String.sample_profile_russian_text);
                        break;

                }
                // Made visible only now, so the message appears while the sample profile is being
                // loaded.
                textView.Visibility = ViewStates.Visible;

                // Reading the asset and inserting the profile with its children run off the UI
                // thread. The continuation runs whatever the task's outcome and moves back to the
                // UI thread to set the flag and open MainActivity.
                Task.Run(() =>
                {
                    string fileName = string.Empty;

                    switch (flagResouceId)
                    {
                        case Resource.Drawable.english:
                            fileName = "Profile sample en.json";
                            break;

                        case Resource.Drawable.vietnamese:
                            fileName = "Profile sample vi.json";
                            break;

                        case Resource.Drawable.spanish:
                            fileName = "Profile sample es.json";
                            break;

                        case Resource.Drawable.hindi:
                            fileName = "Profile sample hi.json";
                            break;

                        case Resource.Drawable.japanese:
                            fileName = "Profile sample ja.json";
                            break;

                        case Resource.Drawable.korean:
                            fileName = "Profile sample ko.json";
                            break;

                        case Resource.Drawable.french:
                            fileName = "Profile sample fr.json";
                            break;

                        case Resource.Drawable.russian:
                            fileName = "Profile sample ru.json";
                            break;
                    }

                    // The asset name pairs with the locale chosen above; for example, the Spanish
                    // flag loads "Profile sample es.json". ProfileStorageService parses it from
                    // the reader, which disposes the asset stream when the block ends.
                    var stream = Assets.Open(fileName);

                    using (StreamReader sr = new StreamReader(stream))
                    {
                        ProfileModel profile = this.mProfileStorageService.LoadFile(sr);
                        this.mDatabaseRepositoryViewModel.InsertWithChildren(profile, true);
                    }
                }).ContinueWith(t =>
                {
                    this.RunOnUiThread(() =>
                    {
                        this.SetSplashActivityAlreadyStarted();
                        this.StartMainActivity();
                    });
                });
            }
        }

        /// <summary>
        /// Copies a stream to a byte array in 16 KiB chunks until Read returns 0. Example: a
        /// 40,000-byte resource is read as 16,384, 16,384 and 7,232 bytes, then 0, giving a
        /// 40,000-byte array.
        /// </summary>
        private byte[] ConvertByteArray(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Called for each frame before it is shown; returns a blurred bitmap only when mShouldBlur
        /// is set.
        /// </summary>
        public Bitmap OnFrameAvailable(Bitmap bitmap)
        {
            System.GC.Collect();
            if (this.mShouldBlur)
            {
                return this.mBlur.BlurImage(bitmap);
            }
            return bitmap;
        }

        private void SetSplashActivityAlreadyStarted()
        {
            var prefs = this.GetSharedPreferences(Constant.SHARED_PREFERENCE, FileCreationMode.Private);
            var editor = prefs.Edit();
            editor.PutBoolean(Constant.SPLASH_ACTIVITY_ALREADY_STARTED, true);
            editor.Commit();
        }

        /// <summary>
        /// Writes the started flag after launching, so once MainActivity has been started from
        /// here, later launches skip the language dialog.
        /// </summary>
        private void StartMainActivity()
        {
            var mainActivityIntent = new Intent(this, typeof(MainActivity));
            this.StartActivity(mainActivityIntent);
            this.SetSplashActivityAlreadyStarted();
        }
        

        /// <summary>
        /// Defaults to false when the flag was never written, which is what sends a fresh install
        /// to the language dialog.
        /// </summary>
        private bool CheckSplashActivityStart()
        {
            var prefs = this.GetSharedPreferences(Constant.SHARED_PREFERENCE, FileCreationMode.Private);
            return prefs.GetBoolean(Constant.SPLASH_ACTIVITY_ALREADY_STARTED, false);
        }

        /// <summary>
        /// Stops the animation while the screen is hidden; OnStart restarts it when the screen is
        /// visible again.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            this.mGif.StopAnimation();
        }

        protected override void OnStart()
        {
            base.OnStart();
            this.mGif.StartAnimation();
        }
    }
}
