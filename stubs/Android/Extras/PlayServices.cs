// Stand-in for the Play Services bindings Android.Gms.Common, Android.Gms.Common.Apis and the legacy Drive API
// (Android.Gms.Drive): the client connects, and the drive is the folder drive inside the device's data folder.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.OS;
using Android.StandIn;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public ConnectionResult(int statusCode)
        {
            ErrorCode = statusCode;
        }

        public int ErrorCode { get; }

        /// <summary>
        /// A resolution would be a Play Services screen; the stand-in has none.
        /// </summary>
        public bool HasResolution => false;

        /// <summary>
        /// Does nothing here, whereas the Play Services method starts the screen that resolves the
        /// error and reports back to the activity under the request code.
        /// </summary>
        public void StartResolutionForResult(Activity activity, int requestCode)
        {
        }
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        /// <summary>
        /// Null, as Play Services answers for an error the user cannot resolve; the stand-in knows no other.
        /// </summary>
        public Dialog GetErrorDialog(Activity activity, int errorCode, int requestCode)
        {
            return null;
        }
    }
}

namespace Android.Gms.Common.Apis
{
    public class Api : Java.Lang.Object
    {
        internal Api(string name)
        {
            Name = name;
        }

        internal string Name { get; }
    }

    public class Scope : Java.Lang.Object
    {
        public Scope(string scopeUri)
        {
            ScopeUri = scopeUri;
        }

        public string ScopeUri { get; }
    }

    public class Statuses : Java.Lang.Object
    {
        public Statuses(int statusCode)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; }

        public bool IsSuccess => StatusCode == 0;
    }

    public interface IResultCallback
    {
        void OnResult(Java.Lang.Object result);
    }

    public class PendingResult : Java.Lang.Object
    {
        private readonly Func<Java.Lang.Object> mResult;

        internal PendingResult(Func<Java.Lang.Object> result)
        {
            mResult = result;
        }

        public void SetResultCallback(IResultCallback callback)
        {
            // The callback runs at once, on the calling thread and before SetResultCallback
            // returns, whereas Play Services delivers the result through the main thread's queue.
            callback.OnResult(mResult());
        }
    }

    public class GoogleApiClient : Java.Lang.Object
    {
        private readonly IConnectionCallbacks mCallbacks;

        private GoogleApiClient(IConnectionCallbacks callbacks)
        {
            mCallbacks = callbacks;
        }

        public interface IConnectionCallbacks
        {
            void OnConnected(Bundle connectionHint);

            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener
        {
            void OnConnectionFailed(ConnectionResult result);
        }

        public bool IsConnected { get; private set; }

        /// <summary>
        /// Connects at once (the drive is local) and reports it through the UI queue, as Play Services does.
        /// </summary>
        public void Connect()
        {
            IsConnected = true;
            Host.Post(() =>
            {
                if (IsConnected)
                {
                    mCallbacks?.OnConnected(null);
                }
            });
        }

        public void Disconnect()
        {
            IsConnected = false;
        }

        public class Builder : Java.Lang.Object
        {
            private IConnectionCallbacks mCallbacks;

            public Builder(Context context)
            {
            }

            public Builder AddConnectionCallbacks(IConnectionCallbacks callbacks)
            {
                mCallbacks = callbacks;
                return this;
            }

            /// <summary>
            /// Connecting never fails here, so the listener is never called.
            /// </summary>
            public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener)
            {
                return this;
            }

            /// <summary>
            /// The API is dropped here and the client builds either way, whereas Play Services'
            /// Build refuses a client to which no API was added.
            /// </summary>
            public Builder AddApi(Api api)
            {
                return this;
            }

            public Builder AddScope(Scope scope)
            {
                return this;
            }

            public GoogleApiClient Build()
            {
                return new GoogleApiClient(mCallbacks);
            }
        }
    }
}

namespace Android.Gms.Drive
{
    public static class DriveClass
    {
        public static readonly Api API = new Api("Drive.API");

        public static readonly Scope ScopeFile = new Scope("https://www.googleapis.com/auth/drive.file");

        public static readonly IDriveApi DriveApi = new DriveApiImpl();

        /// <summary>
        /// The drive's files: the folder drive inside the device's data folder.
        /// </summary>
        internal static string Folder
        {
            get
            {
                var folder = Path.Combine(Host.DataDir, "drive");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }

    public interface IDriveApi
    {
        PendingResult NewDriveContents(GoogleApiClient client);

        CreateFileActivityBuilder NewCreateFileActivityBuilder();

        OpenFileActivityBuilder NewOpenFileActivityBuilder();
    }

    public interface IDriveContents
    {
        Stream InputStream { get; }

        Stream OutputStream { get; }
    }

    public interface IDriveApiDriveContentsResult
    {
        Statuses Status { get; }

        IDriveContents DriveContents { get; }
    }

    public interface IDriveFile
    {
        Task<IDriveApiDriveContentsResult> OpenAsync(GoogleApiClient client, int mode, IDriveFileDownloadProgressListener listener);
    }

    public interface IDriveFileDownloadProgressListener
    {
    }

    public static class DriveFile
    {
        public const int ModeReadOnly = 268435456;
    }

    public class MetadataChangeSet : Java.Lang.Object
    {
        private MetadataChangeSet(string mimeType, string title)
        {
            MimeType = mimeType;
            Title = title;
        }

        public string MimeType { get; }

        public string Title { get; }

        public class Builder : Java.Lang.Object
        {
            private string mMimeType;
            private string mTitle;

            public Builder SetMimeType(string mimeType)
            {
                mMimeType = mimeType;
                return this;
            }

            public Builder SetTitle(string title)
            {
                mTitle = title;
                return this;
            }

            public MetadataChangeSet Build()
            {
                return new MetadataChangeSet(mMimeType, mTitle);
            }
        }
    }

    /// <summary>
    /// Names a file of the drive; the open-file picker hands it back under "response_drive_id".
    /// </summary>
    public class DriveId : Java.Lang.Object, IParcelable
    {
        internal DriveId(string path)
        {
            FilePath = path;
        }

        internal string FilePath { get; }

        public IDriveFile AsDriveFile()
        {
            return new DriveFileImpl(FilePath);
        }

        public override string ToString()
        {
            return "DriveId " + Path.GetFileName(FilePath);
        }
    }

    public class CreateFileActivityBuilder : Java.Lang.Object
    {
        private MetadataChangeSet mMetadata;
        private IDriveContents mContents;

        internal CreateFileActivityBuilder()
        {
        }

        public CreateFileActivityBuilder SetInitialMetadata(MetadataChangeSet metadata)
        {
            mMetadata = metadata;
            return this;
        }

        public CreateFileActivityBuilder SetInitialDriveContents(IDriveContents contents)
        {
            mContents = contents;
            return this;
        }

        /// <summary>
        /// Drive's create-file screen: `pick` of the drive folder saves the contents there under the title and
        /// answers Ok; back cancels, as the user may on Android.
        /// </summary>
        public IntentSender Build(GoogleApiClient client)
        {
            var contents = (DriveContentsImpl)mContents;
            var title = mMetadata.Title;
            var path = Path.Combine(DriveClass.Folder, Path.GetFileName(title));
            return new IntentSender("Drive: create file " + title + " (" + mMetadata.MimeType + ")", picked =>
            {
                // An existing file of that name is overwritten here, whereas Drive itself keeps
                // files with the same title side by side.
                File.WriteAllBytes(path, contents.Written);
                return new Intent().PutExtra("response_drive_id", new DriveId(path));
            });
        }
    }

    public class OpenFileActivityBuilder : Java.Lang.Object
    {
        internal OpenFileActivityBuilder()
        {
        }

        /// <summary>
        /// Drive's open-file picker: lists the drive's files; `pick FILE` chooses one (by its name in the drive).
        /// </summary>
        public IntentSender Build(GoogleApiClient client)
        {
            var files = Directory.GetFiles(DriveClass.Folder).OrderBy(n => n, StringComparer.Ordinal);
            return new IntentSender("Drive: open a file: " + string.Join(", ", files), picked =>
            {
                var path = Path.Combine(DriveClass.Folder, Path.GetFileName(picked));
                return File.Exists(path) ? new Intent().PutExtra("response_drive_id", new DriveId(path)) : null;
            });
        }
    }

    internal class DriveApiImpl : IDriveApi
    {
        public PendingResult NewDriveContents(GoogleApiClient client)
        {
            // This is always a success status with empty contents held in memory, whereas Play
            // Services may answer with a failing status instead.
            return new PendingResult(() => new DriveContentsResult(new DriveContentsImpl(null)));
        }

        public CreateFileActivityBuilder NewCreateFileActivityBuilder()
        {
            return new CreateFileActivityBuilder();
        }

        public OpenFileActivityBuilder NewOpenFileActivityBuilder()
        {
            return new OpenFileActivityBuilder();
        }
    }

    internal class DriveFileImpl : IDriveFile
    {
        private readonly string mPath;

        public DriveFileImpl(string path)
        {
            mPath = path;
        }

        public Task<IDriveApiDriveContentsResult> OpenAsync(GoogleApiClient client, int mode, IDriveFileDownloadProgressListener listener)
        {
            // Mode and listener are ignored: the bytes are read whole on a worker thread and no
            // progress is reported, whereas Drive honours the mode and reports download progress
            // to the listener.
            return Task.Run<IDriveApiDriveContentsResult>(() => new DriveContentsResult(new DriveContentsImpl(File.ReadAllBytes(mPath))));
        }
    }

    /// <summary>
    /// Contents of a drive file: read from its bytes, or written into memory until the file is created.
    /// </summary>
    internal class DriveContentsImpl : IDriveContents
    {
        private readonly byte[] mBytes;
        private readonly MemoryStream mOutput = new MemoryStream();

        public DriveContentsImpl(byte[] bytes)
        {
            mBytes = bytes;
        }

        public Stream InputStream => new MemoryStream(mBytes ?? new byte[0], false);

        public Stream OutputStream => mOutput;

        /// <summary>
        /// What the app wrote; a MemoryStream still gives its bytes after the writer closes it.
        /// </summary>
        public byte[] Written => mOutput.ToArray();
    }

    internal class DriveContentsResult : Java.Lang.Object, IDriveApiDriveContentsResult
    {
        public DriveContentsResult(IDriveContents contents)
        {
            DriveContents = contents;
        }

        public Statuses Status { get; } = new Statuses(0);

        public IDriveContents DriveContents { get; }
    }
}
