/*
 * Lists saved ProfileModel entries as RecyclerView cards showing name, desired position and a
 * Base64-decoded photo. Each card's buttons start other activities. Rename and clone open dialog
 * activities for a result and pass the row position. Delete opens a yes/no dialog for a result and
 * passes the profile Id. Upload and the card body pass the Id to activities started without a
 * result. Create CV first reloads the full profile and validates it, and only opens
 * TemplateCustomActivity when validation returns no message. Every handler depends on mParent,
 * which OnCreateViewHolder sets.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using docxresumecreator.Activities;
using docxresumecreator.Constants;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.ViewModels;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;

namespace docxresumecreator.adapters
{
    public class ProfileAdapter : RecyclerView.Adapter
    {
        public List<ProfileModel> mList = new List<ProfileModel>();
        private ViewGroup mParent;
        public override int ItemCount => mList.Count;


        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Stored for the click handlers; several of them cast its context to
            // AppCompatActivity, so the list must sit in such an activity.
            mParent = parent;
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_profile,
                parent, false);

            var vh = new ProfileViewHolder(itemView);
            // Non-recyclable holders keep the position their handlers captured, because they are
            // never rebound to another row.
            vh.IsRecyclable = false;
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var castHolder = holder as ProfileViewHolder;
            castHolder.mProfileName.Text = mList[position].ProfileName;
            castHolder.mJobName.Text = mList[position].DesirePosition;
            // The stored ProfileImage is a Base64 string that is turned back into a bitmap on
            // every bind.
            castHolder.mProfileImage.SetImageBitmap(Utilities.Utils.ConvertBase64StringToBitmap(mList[position].ProfileImage));

            // Event handler for edit the profile.
            castHolder.mEdit.Click += delegate
            {
                Intent intent = new Intent(mParent.Context, typeof(ProfileRenameDialogActivity));
                // Name and desired position are sent so the dialog can start with the current
                // values. The position lets the result handler for the rename request code find
                // the row.
                intent.PutExtra(Constant.RENAME_PROFILE_NAME, mList[position].ProfileName);
                intent.PutExtra(Constant.RENAME_JOB_NAME, mList[position].DesirePosition);
                intent.PutExtra(Constant.RENAME_POSITION, position);
                ((AppCompatActivity)mParent.Context).StartActivityForResult(intent, Constant.PROFILE_ACTIVITY_RENAME_REQUEST_CODE);
            };

            // Event handler for upload to google drive the profile.
            castHolder.mUpload.Click += delegate
            {
                Intent intent = new Intent(mParent.Context, typeof(GoogleDriveActivity));
                // Id.Value requires the profile to have an Id; a profile without one throws here,
                // and the same holds for the other Id-based handlers.
                intent.PutExtra(Constant.PROFILE_ID, mList[position].Id.Value);
                intent.PutExtra(Constant.IS_EXPORT_PROFILE, true);
                mParent.Context.StartActivity(intent);
            };

            // Event handler for clone the profile.
            castHolder.mClone.Click += delegate
            {
                Intent intent = new Intent(mParent.Context, typeof(ProfileCloneDialogActivity));
                intent.PutExtra(Constant.CLONE_PROFILE_NAME, mList[position].ProfileName);
                intent.PutExtra(Constant.CLONE_JOB_NAME, mList[position].DesirePosition);
                intent.PutExtra(Constant.CLONE_POSITION, position);
                ((AppCompatActivity)mParent.Context).StartActivityForResult(intent, Constant.PROFILE_ACTIVITY_CLONE_REQUEST_CODE);
            };

            // Event handler for viewing the profile details.
            castHolder.mLinearLayout.Click += delegate
            {
                Intent intent = new Intent(mParent.Context, typeof(ProfileDetailActivity));
                // Tapping anywhere on the card layout opens the detail screen for this profile's
                // Id.
                intent.PutExtra(Constant.PROFILE_ID, mList[position].Id.Value);
                mParent.Context.StartActivity(intent);
            };

            // Event handler for deleting the profile.
            castHolder.mDelete.Click += delegate
            {
                Intent intent = new Intent(mParent.Context, typeof(YesNoDialogActivity));
                intent.PutExtra(Constant.YES_NO_ICON_ID, Resource.Mipmap.doc_logo_2);
                intent.PutExtra(Constant.YES_NO_TITLE_ID, Resource.String.delete_profile_title);
                intent.PutExtra(Constant.YES_NO_DESCRIPTION_ID, Resource.String.are_you_sure_delete);
                // Unlike rename and clone, delete sends the database Id rather than the list
                // position.
                intent.PutExtra(Constant.ID, mList[position].Id.Value);

                ((AppCompatActivity)mParent.Context).StartActivityForResult(intent, Constant.PROFILE_ACTIVITY_DELETE_REQUEST_CODE);
            };

            // Event Handler for create CV button click.
            castHolder.mCreateResume.Click += delegate
            {
                ProfileViewModel profileViewModel = new ProfileViewModel();
                // The list rows alone are not validated; the profile is loaded again with its
                // child records before checking.
                ProfileModel profileModel = profileViewModel.GetWithChildren(mList[position].Id.Value, true);

                // An empty or null result means the profile passed; any other text lists what is
                // missing and is appended to the alert message.
                string message = Utilities.Utils.IsProfileModelValidated(profileModel, mParent.Context);
                if (!string.IsNullOrEmpty(message))
                {
                    // The alert cannot be dismissed by tapping outside, and its OK button does
                    // nothing beyond closing it.
                    new AndroidX.AppCompat.App.AlertDialog.Builder(mParent.Context)
                        .SetPositiveButton(mParent.Context.GetString(Resource.String.ok), (sender, args) =>
                        {
                        })
                        .SetCancelable(false)
                        .SetMessage(mParent.Context.GetString(Resource.String.some_information_missing) + message)
                        .SetTitle(mParent.Context.GetString(Resource.String.missing_important_detail))
                        .Show();
                    // Stops here so the template screen never opens for a profile that failed
                    // validation.
                    return;
                }

                Intent intent = new Intent(mParent.Context, typeof(TemplateCustomActivity));
                intent.PutExtra(Constant.PROFILE_ID, mList[position].Id.Value);
                mParent.Context.StartActivity(intent);
            };
        }

        private class ProfileViewHolder : RecyclerView.ViewHolder
        {
            public TextView mProfileName { get; private set; }
            public TextView mJobName { get; private set; }
            public ImageButton mEdit { get; private set; }
            public ImageButton mDelete { get; private set; }
            public ImageButton mClone { get; private set; }
            public ImageButton mUpload { get; private set; }
            public ImageView mProfileImage { get; private set; }
            public LinearLayout mLinearLayout { get; private set; }
            public Button mCreateResume { get; private set; }

            public ProfileViewHolder(View itemView) : base(itemView)
            {
                mEdit = itemView.FindViewById<ImageButton>(Resource.Id.id_edit_btn);
                mClone = itemView.FindViewById<ImageButton>(Resource.Id.id_clone_btn);
                mUpload = itemView.FindViewById<ImageButton>(Resource.Id.id_upload_btn);
                mDelete = itemView.FindViewById<ImageButton>(Resource.Id.id_delete_btn);
                mProfileName = itemView.FindViewById<TextView>(Resource.Id.id_profile_name);
                mJobName = itemView.FindViewById<TextView>(Resource.Id.id_job_name);
                mProfileImage = itemView.FindViewById<ImageView>(Resource.Id.id_profile_image);
                mLinearLayout = itemView.FindViewById<LinearLayout>(Resource.Id.id_layout_profile);
                mCreateResume = itemView.FindViewById<Button>(Resource.Id.id_create_cv_btn);
            }
        }
    }
}
