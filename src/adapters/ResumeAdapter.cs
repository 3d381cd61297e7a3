/*
 * Shows saved resume files in a RecyclerView, one row per FileBasicInfoModel with its name,
 * created date and size, plus four actions. Share and open build a content URI through
 * FileProvider and start another app. Clone, rename and delete start dialog activities for a
 * result on the hosting activity, which then receives the matching request code from Constant.
 * Open first checks whether the package in Constant.MS_WORD_PACKAGE_NAME is installed and
 * otherwise asks through a yes/no dialog. The parent ViewGroup saved when a holder is created
 * supplies the Context that every handler uses.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidX.Core.Content;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using docxresumecreator.Activities;
using docxresumecreator.Constants;
using docxresumecreator.Models;
using Java.IO;

namespace docxresumecreator.adapters
{
    public class ResumeAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// The list is public and is read directly by ItemCount and every handler; callers that
        /// replace its contents must notify the adapter themselves, since nothing here does.
        /// </summary>
        public List<FileBasicInfoModel> mList = new List<FileBasicInfoModel>();

        /// <summary>
        /// Its Context must be an AppCompatActivity, because the clone, rename, delete and install
        /// prompts cast it to start a dialog for a result.
        /// </summary>
        private ViewGroup mParent;

        public override int ItemCount
        {
            get
            {
                return mList.Count;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            mParent = parent;
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.resume_item_view, parent, false);

            var holder = new ResumeViewHolder(itemView);
            // Holders are never handed back for reuse, so the Click handlers subscribed in
            // OnBindViewHolder, each capturing one position, are not carried over to another row.
            holder.IsRecyclable = false;

            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as ResumeViewHolder;
            // The handlers below read mList[position] when clicked, not when bound, so if the list
            // changes in between they act on whatever item then sits at that index.
            viewHolder.mResumeNamTv.Text = mList[position].FileName;
            viewHolder.mDateTv.Text = mList[position].CreatedDate.ToString(Constant.DD_MM_YYYY_HH_MM);
            // The stored size is shown as it is, with no conversion in this method.
            viewHolder.mFileSizeTv.Text = mList[position].FileSize.ToString() + Constant.SPACE + Constant.KB;
            viewHolder.mShareBtn.Click += delegate (object sender, EventArgs e)
            {
                Intent intentShare = new Intent(Intent.ActionSend);
                intentShare.SetType("application/vnd.openxmlformats-officedocument.wordprocessingml.document");
                // The file must lie under a path exposed by the FileProvider with authority
                // Constant.URI_PROVIDER, or GetUriForFile throws.
                var resumeUri = FileProvider.GetUriForFile((mParent.Context), Constant.URI_PROVIDER, (new  File(mList[position].FilePath)));
                intentShare.PutExtra(Intent.ExtraStream, resumeUri);
                // If no app can handle the send, the tap does nothing.
                if (intentShare.ResolveActivity(mParent.Context.PackageManager) != null)
                {
                    mParent.Context.StartActivity(intentShare);
                }
            };

            viewHolder.mCloneBtn.Click += delegate (object sender, EventArgs e)
            {
                Intent intentCloneFileName = new Intent(mParent.Context, typeof(ResumeCloneDialogActivity));
                // The dialog gets only the file name, and its answer returns to the host activity
                // under request code 45.
                intentCloneFileName.PutExtra(Constant.CLONE_FILE_NAME, mList[position].FileName);
                (mParent.Context as AppCompatActivity).StartActivityForResult(intentCloneFileName, Constant.RESUME_ACTIVITY_CLONE_DIALOG_REQUEST_CODE);
            };

            viewHolder.mRenameBtn.Click += delegate (object sender, EventArgs e)
            {
                Intent intentRenameFileName = new Intent(mParent.Context, typeof(ResumeRenameDialogActivity));
                // Same pattern as clone, with the answer returning under request code 46.
                intentRenameFileName.PutExtra(Constant.RENAME_FILE_NAME, mList[position].FileName);
                (mParent.Context as AppCompatActivity).StartActivityForResult(intentRenameFileName, Constant.RESUME_ACTIVITY_RENAME_DIALOG_REQUEST_CODE);
            };

            viewHolder.mDeleteBtn.Click += delegate (object sender, EventArgs e)
            {
                Intent yesNoIntent = new Intent(mParent.Context, typeof(YesNoDialogActivity));
                yesNoIntent.PutExtra(Constant.YES_NO_ICON_ID, Resource.Drawable.warning_icon);
                yesNoIntent.PutExtra(Constant.YES_NO_TITLE_ID, Resource.String.indelete);
                yesNoIntent.PutExtra(Constant.YES_NO_DESCRIPTION_ID, Resource.String.delete_description);
                // Unlike clone and rename, delete passes the full FilePath to the confirmation
                // dialog, and its answer returns with code 44.
                yesNoIntent.PutExtra(Constant.RESUME_NAME_DELETE, mList[position].FilePath);
                (mParent.Context as AppCompatActivity).StartActivityForResult(yesNoIntent, Constant.RESUME_ACTIVITY_DELETE_REQUEST_CODE);
            };

            viewHolder.mLinearLayout.Click += delegate (object sender, EventArgs e)
            {
                // The file is opened only when that package is installed; otherwise the handler
                // falls through to the install prompt.
                if (AppInstalledOrNot(Constant.MS_WORD_PACKAGE_NAME))
                {
                    var file = new Java.IO.File(mList[position].FilePath);
                    var resumeUri = FileProvider.GetUriForFile((mParent.Context), Constant.URI_PROVIDER, (file));
                    // Grants read and write on the URI to this app's own package before handing
                    // the URI on.
                    mParent.Context.GrantUriPermission(mParent.Context.PackageName, resumeUri, ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);

                    Intent intent = new Intent();
                    intent.SetAction(Intent.ActionView);
                    // These flags let the receiving app read and write the document through the
                    // content URI; the intent names no package, so any viewer for this MIME type
                    // can take it.
                    intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                    intent.AddFlags(ActivityFlags.GrantWriteUriPermission);
                    intent.SetDataAndType(resumeUri, "application/vnd.openxmlformats-officedocument.wordprocessingml.document");

                    if (intent.ResolveActivity(mParent.Context.PackageManager) != null)
                    {
                        mParent.Context.StartActivity(intent);
                    }
                    // Returning here keeps the install prompt from showing after an open attempt,
                    // even when no app resolved the intent.
                    return;
                }
                Intent yesNoIntent = new Intent(mParent.Context, typeof(YesNoDialogActivity));
                yesNoIntent.PutExtra(Constant.YES_NO_ICON_ID, Resource.Drawable.install_app_icon);
                yesNoIntent.PutExtra(Constant.YES_NO_TITLE_ID, Resource.String.microsoftword);
                yesNoIntent.PutExtra(Constant.YES_NO_DESCRIPTION_ID, Resource.String.need_to_install_ms_word);
                // This extra asks the dialog to tint its yes button, and the answer returns under
                // request code 47.
                yesNoIntent.PutExtra(Constant.SET_BACKGOUND_TINT_TO_YES, true);
                (mParent.Context as AppCompatActivity).StartActivityForResult(yesNoIntent, Constant.RESUME_ACTIVITY_INSTALL_MICROSOFT_WORD_REQUEST_CODE);
            };
        }

        /// <summary>
        /// GetPackageInfo throws NameNotFoundException for an unknown package; only that exception
        /// is turned into false, and any other exception propagates.
        /// </summary>
        private bool AppInstalledOrNot(string packageName)
        {
            PackageManager pm = mParent.Context.PackageManager;
            try
            {
                pm.GetPackageInfo(packageName, PackageInfoFlags.Activities);
                return true;
            }
            catch (PackageManager.NameNotFoundException)
            {

            }

            return false;
        }

        /// <summary>
        /// mCloneBtn, mDateTv and mFileSizeTv are bound to views whose ids name other things
        /// (download all, last updated person, last updated date); a layout change must keep these
        /// id-to-field pairs rather than follow the field names.
        /// </summary>
        private class ResumeViewHolder : RecyclerView.ViewHolder
        {
            public ImageButton mRenameBtn;
            public ImageButton mCloneBtn;
            public ImageButton mShareBtn;
            public ImageButton mDeleteBtn;
            public TextView mResumeNamTv;
            public TextView mDateTv;
            public TextView mFileSizeTv;
            public LinearLayout mLinearLayout;

            public ResumeViewHolder(View itemView) : base(itemView)
            {
                mRenameBtn = itemView.FindViewById<ImageButton>(Resource.Id.resume_item_view_rename_button);
                mCloneBtn = itemView.FindViewById<ImageButton>(Resource.Id.resume_item_view_download_all_resume_button);
                mShareBtn = itemView.FindViewById<ImageButton>(Resource.Id.resume_item_view_share_profile_button);
                mDeleteBtn = itemView.FindViewById<ImageButton>(Resource.Id.resume_item_view_bin_profile_button);
                mResumeNamTv = itemView.FindViewById<TextView>(Resource.Id.resume_item_view_profile_name_tv);
                mDateTv = itemView.FindViewById<TextView>(Resource.Id.resume_item_view_last_updated_person_tv);
                mFileSizeTv = itemView.FindViewById<TextView>(Resource.Id.resume_item_view_last_updated_date_tv);
                mLinearLayout = itemView.FindViewById<LinearLayout>(Resource.Id.resume_item_view_item_layout);
            }
        }
    }
}
