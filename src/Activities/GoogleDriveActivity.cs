/*
 * Imports a profile from Google Drive into the local database or exports one to it, and sets no
 * layout of its own. The intent chooses the flow and gives the profile id for export. OnCreate
 * builds a Drive API client with file scope, OnStart connects it, OnStop disconnects it, and
 * OnConnected starts whichever flow is flagged. Export requests new Drive contents; OnResult
 * writes the profile into them and opens Drive's create-file screen. Import opens Drive's file
 * picker, and OnActivityResult reads the chosen file and inserts the profile with its children. A
 * successful export or any finished import shows a toast and starts the profile list.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;
using AndroidX.AppCompat.App;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Drive;
using docxresumecreator.Constants;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.Services;
using docxresumecreator.Utilities;
using docxresumecreator.ViewModels;
using System.IO;
using System.Threading.Tasks;
using Android.Content.PM;

namespace docxresumecreator.Activities
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.ScreenLayout)]
    public class GoogleDriveActivity : AppCompatLocaleActivity, GoogleApiClient.IConnectionCallbacks
        , GoogleApiClient.IOnConnectionFailedListener, IResultCallback
    {
        private int mProfileId;
        /// <summary>
        /// Both flags are set from the intent, and OnConnected acts on each one that is true.
        /// </summary>
        private bool mIsImportProfile = false;
        private bool mIsExportProfile = false;

        /// <summary>
        /// Built in OnCreate; OnStart connects it and OnStop disconnects it.
        /// </summary>
        private GoogleApiClient mGoogleApiClient = null;
        /// <summary>
        /// Busy dialog shared by both flows. It is shown when file work starts and dismissed when a
        /// flow ends, fails or is cancelled.
        /// </summary>
        private AndroidX.AppCompat.App.AlertDialog mDialog = null;
        private ProfileStorageService mProfileStorageService = null;
        private DatabaseRepositoryViewModel mDatabaseRepositoryViewModel = null;

        /// <summary>
        /// Receives the new-contents result requested by ExportProfileToGoogleDrive and does the
        /// writing on a worker task.
        /// </summary>
        public void OnResult(Java.Lang.Object result)
        {
            //https://forums.xamarin.com/discussion/8139/how-to-update-ui-from-task-c-sharp
            //  This code will update UI controls from the new thread
            mDialog.Show();

            Task.Run(async () =>
            {
                Log.Info("My test", "OnResult<");
                // Views the generic Java result as a Drive contents result; DoNotTransfer leaves
                // ownership of the JNI handle with the caller.
                IDriveApiDriveContentsResult driveContentsResult = Java.Lang.Object.GetObject<IDriveApiDriveContentsResult>(result.Handle, Android.Runtime.JniHandleOwnership.DoNotTransfer);
                // On a failed result nothing is written and the busy dialog shown above is
                // dismissed.
                if (driveContentsResult.Status.IsSuccess && mIsExportProfile == true)
                {
                    // Cleared once started, so a reconnect on return does not export again.
                    mIsExportProfile = false;
                    var outputStream = driveContentsResult.DriveContents.OutputStream;
                    // The profile is loaded with its children so that the whole profile is written
                    // to the file.
                    var profileModel = mDatabaseRepositoryViewModel.GetWithChildren<ProfileModel>(mProfileId, true);
                    // Disposing the writer also closes the Drive output stream. The contents are
                    // fully written before they are attached to the create-file builder.
                    using (var writer = new StreamWriter(outputStream))
                    {
                        mProfileStorageService.SaveFile(writer, profileModel);
                        writer.Close();
                    }
                    var changeSet = new MetadataChangeSet.Builder()
                        .SetMimeType("application/json").SetTitle(profileModel.ProfileName + Constant.JON_EXTENSION)
                        .Build();

                    var intentSender = DriveClass.DriveApi
                        .NewCreateFileActivityBuilder()
                        .SetInitialMetadata(changeSet)
                        .SetInitialDriveContents(driveContentsResult.DriveContents)
                        .Build(mGoogleApiClient);
                    // Opens Drive's create-file screen with the written contents; its result comes
                    // back to OnActivityResult under the export request code.
                    StartIntentSenderForResult(intentSender, Constant.GOOGLE_DRIVE_EXPORT_SEND_INTENT_REQUEST_CODE, null, 0, 0, 0);
                }
                else
                {
                    RunOnUiThread(() => mDialog.Dismiss());
                }
                Log.Info("My test", "OnResult>");
            });
        }

        /// <summary>
        /// Runs after each successful connect, including the connect made when a resolution returns
        /// Ok.
        /// </summary>
        public void OnConnected(Bundle connectionHint)
        {
            Log.Info("My test", "OnConnected<");
            if (mIsImportProfile)
            {
                // Cleared once started, so a reconnect on return does not open the picker again.
                mIsImportProfile = false;
                ImportProfileToApp();
            }
            if (mIsExportProfile)
            {
                // The export flag is left set here and cleared by OnResult once contents arrive,
                // so a reconnect before that requests new contents again.
                ExportProfileToGoogleDrive();
            }
            Log.Info("My test", "OnConnected>");
        }

        public void OnConnectionFailed(ConnectionResult result)
        {
            Log.Info("My test", "OnConnectionFailed<");
            if (result.HasResolution)
            {
                try
                {
                    // The resolution screen reports back under the reconnection code, and an Ok
                    // result connects again in OnActivityResult.
                    result.StartResolutionForResult(this, Constant.GOOGLE_DRIVE_RECONNECTION_REQUEST_CODE);
                }
                catch (IntentSender.SendIntentException)
                {
                    RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, Resource.String.attempt_reconnection_failed_text, ToastLength.Short).Show();
                    });
                }
            }
            else
            {
                // Shows the availability service's error dialog for the code; the null check skips
                // codes for which it returns no dialog.
                GoogleApiAvailability
                    .Instance
                    .GetErrorDialog(this, result.ErrorCode, Constant.GOOGLE_DRIVE_RECONNECTION_REQUEST_CODE)
                    ?.Show();
            }
            Log.Info("My test", "OnConnectionFailed>");
        }

        public void OnConnectionSuspended(int cause)
        {
            Log.Info("My test", "OnConnectionSuspended<");
            // Only a toast is shown here; this method makes no attempt to reconnect.
            RunOnUiThread(() =>
            {
                Toast.MakeText(this, Resource.String.attempt_connect_google_drive_text, ToastLength.Short).Show();
            });
            Log.Info("My test", "OnConnectionSuspended>");
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Log.Info("My test", "OnCreate<");
            base.OnCreate(savedInstanceState);
            mProfileStorageService = new ProfileStorageService();
            mDatabaseRepositoryViewModel = new DatabaseRepositoryViewModel();
            mProfileId = Intent.GetIntExtra(Constant.PROFILE_ID, -1);
            mIsImportProfile = Intent.GetBooleanExtra(Constant.IS_IMPORT_PROFILE, false);
            mIsExportProfile = Intent.GetBooleanExtra(Constant.IS_EXPORT_PROFILE, false);
            Log.Info("My test", "mIsImportProfile: " + mIsImportProfile.ToString());
            Log.Info("My test", "mIsExportProfile: " + mIsExportProfile.ToString());
            Log.Info("My test", "mProfileId: " + mProfileId.ToString());
            mDialog = DialogService.CreateAlertDialog(this);
            // The client gets the Drive API and file scope, with this activity as its connection
            // and failure listener. It does not connect until OnStart.
            mGoogleApiClient = new GoogleApiClient.Builder(this)
            .AddConnectionCallbacks(this)
            .AddOnConnectionFailedListener(this)
            .AddApi(DriveClass.API)
            .AddScope(DriveClass.ScopeFile)
            .Build();
            Log.Info("My test", "OnCreate>");
        }


        protected override void OnActivityResult(int requestCode, Result resultCode, Intent intentIn)
        {
            Log.Info("My test", "OnActivityResult<");
            base.OnActivityResult(requestCode, resultCode, intentIn);
            if (requestCode == Constant.GOOGLE_DRIVE_IMPORT_SEND_INTENT_REQUEST_CODE
                && resultCode == Result.Ok)
            {
                mDialog.Show();
                // The picker returns the id of the chosen file under this extra key.
                DriveId driveId = (DriveId)intentIn.GetParcelableExtra("response_drive_id");
                var driveFile = driveId.AsDriveFile();
                // Opened read-only. The first continuation reads and stores the profile, and the
                // second reports the outcome on the UI thread.
                driveFile.OpenAsync(mGoogleApiClient, DriveFile.ModeReadOnly, null)
                    .ContinueWith(result =>
                    {
                        // Reading Result rethrows a fault from the open task, so a failed open
                        // also makes the next continuation see IsFaulted.
                        var driveContentsResult = result.Result;
                        var driveContents = driveContentsResult.DriveContents;
                        using (var reader = new StreamReader(driveContents.InputStream))
                        {
                            var profileModel = mProfileStorageService.LoadFile(reader);
                            mDatabaseRepositoryViewModel.InsertWithChildren(profileModel, true);
                        }
                    })
                    .ContinueWith(imported =>
                    //https://forums.xamarin.com/discussion/8139/how-to-update-ui-from-task-c-sharp
                    //  This code will update UI controls from the new thread
                    RunOnUiThread(() =>
                    {
                        // Success and failure differ only in the toast text. Either way the
                        // profile list is started and the busy dialog closes.
                        Toast.MakeText(this, imported.IsFaulted ? Resource.String.import_to_google_drive_failed_text : Resource.String.import_from_google_drive_successful_text, ToastLength.Short).Show();
                        var intent = new Intent(this, typeof(ProfileActivity));
                        intent.SetFlags(ActivityFlags.NoHistory);
                        intent.SetFlags(ActivityFlags.ClearTop);
                        StartActivity(intent);
                        mDialog.Dismiss();
                    }));
            }
            if (requestCode == Constant.GOOGLE_DRIVE_EXPORT_SEND_INTENT_REQUEST_CODE
                && resultCode == Result.Ok)
            {
                // Ok from the create-file screen means the file was created in Drive.
                Toast.MakeText(this, Resource.String.export_to_google_drive_successful_text, ToastLength.Short).Show();
                var intent = new Intent(this, typeof(ProfileActivity));
                intent.SetFlags(ActivityFlags.NoHistory);
                intent.SetFlags(ActivityFlags.ClearTop);
                StartActivity(intent);
                mDialog.Dismiss();
            }
            else if (requestCode == Constant.GOOGLE_DRIVE_EXPORT_SEND_INTENT_REQUEST_CODE)
            {
                // The create-file screen was cancelled: the busy dialog shown at export start closes.
                mDialog.Dismiss();
            }
            if (requestCode == Constant.GOOGLE_DRIVE_RECONNECTION_REQUEST_CODE
                && resultCode == Result.Ok)
            {
                // Connecting again makes OnConnected run and start any flow that is still flagged.
                mGoogleApiClient.Connect();
            }
            Log.Info("My test", "OnActivityResult>");
        }

        private void ImportProfileToApp()
        {
            Log.Info("My test", "ImportProfileToApp<");
            // Builds Drive's open-file picker. The busy dialog is not shown yet; it appears only
            // once a file has been chosen.
            var intentSender = DriveClass.DriveApi
                .NewOpenFileActivityBuilder()
                .Build(mGoogleApiClient);
            try
            {
                StartIntentSenderForResult(intentSender,
                    Constant.GOOGLE_DRIVE_IMPORT_SEND_INTENT_REQUEST_CODE, null, 0, 0, 0);
            }
            catch (IntentSender.SendIntentException)
            {
                Toast.MakeText(this, Resource.String.import_to_google_drive_failed_text, ToastLength.Short).Show();
            }
            Log.Info("My test", "ImportProfileToApp>");
        }

        private void ExportProfileToGoogleDrive()
        {
            Log.Info("My test", "ExportProfileToGoogleDrive<");
            // The contents result is delivered to this activity's OnResult.
            DriveClass.DriveApi.NewDriveContents(mGoogleApiClient)
                    .SetResultCallback(this);
            Log.Info("My test", "ExportProfileToGoogleDrive>");
        }

        protected override void OnStart()
        {
            Log.Info("My test", "OnStart<");
            base.OnStart();
            // Connects on each start and disconnects on stop, so every return to the foreground
            // runs OnConnected again; the flags are cleared once their screen is started.
            if (mGoogleApiClient.IsConnected == false)
            {
                mGoogleApiClient.Connect();
            }
            Log.Info("My test", "OnStart>");
        }

        protected override void OnStop()
        {
            Log.Info("My test", "OnStop<");
            base.OnStop();
            if (mGoogleApiClient.IsConnected == true)
            {
                // Disconnecting here pairs with the connect in OnStart, so the client is only
                // connected while the activity is started.
                mGoogleApiClient.Disconnect();
            }
            Log.Info("My test", "OnStop>");
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
