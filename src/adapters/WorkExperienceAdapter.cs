/*
 * Binds editable WorkExperienceModel rows to a RecyclerView, writing every edit back into
 * mList[position] and setting IsDataChange. A "currently employed" switch ties the leaving-date
 * field to the localized present string. When the switch is on, the field shows that string, the
 * model stores it and the field is disabled. Turning the switch off clears both the field and the
 * model and enables the field. Tapping either date field opens a DatePickerFragment aimed at that
 * field. Delete asks for confirmation through YesNoDialogActivity for a result and passes the row
 * position.
 */
using System;
using System.Collections.Generic;
using Android.Text;
using Android.Views;
using Android.Widget;
using docxresumecreator.Activities;
using docxresumecreator.Constants;
using docxresumecreator.Persistent.Entities;
using AndroidX.AppCompat.App;
using Android.Content;
using AndroidX.RecyclerView.Widget;
using docxresumecreator.Utilities;

namespace docxresumecreator.adapters
{
    public class WorkExperienceAdapter : RecyclerView.Adapter
    {
        public List<WorkExperienceModel> mDeleteList = new List<WorkExperienceModel>();
        public List<WorkExperienceModel> mList = new List<WorkExperienceModel>();
        ViewGroup mParent;
        public bool IsDataChange { get; set; } = false;
        public override int ItemCount => mList.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Kept for string resources, the delete dialog and the date pickers. The latter two
            // cast its context to AppCompatActivity.
            mParent = parent;
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_work_experiences,
                parent, false);

            var vh = new WorkExperienceViewHolder(itemView);
            // Non-recyclable, so every handler below keeps the position it captured at bind time.
            vh.IsRecyclable = false;
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var castHolder = holder as WorkExperienceViewHolder;

            castHolder.mCompanyNameEd.Text = mList[position].CompanyName;
            castHolder.mDesignationEd.Text = mList[position].Designation;
            castHolder.mDescriptionEd.Text = mList[position].JobDescription;
            castHolder.mJoiningDateEd.Text = mList[position].JoiningDate;
            castHolder.mLeavingDateEd.Text = mList[position].LeavingDate;
            castHolder.mIsCurrentlyEmployed.Checked = mList[position].IsCurrentEmployed;

            // Binding rewrites the model itself. A current job always stores the present string as
            // LeavingDate, whatever date was saved.
            if (mList[position].IsCurrentEmployed)
            {
                castHolder.mLeavingDateEd.Text = mParent.Resources.GetString(Resource.String.present);
                // This happens before the handlers are attached, so the rewrite does not set
                // IsDataChange.
                mList[position].LeavingDate = mParent.Resources.GetString(Resource.String.present);
                castHolder.mLeavingDateEd.Enabled = false;
            }
            else
            {
                castHolder.mLeavingDateEd.Enabled = true;
            }

            castHolder.mCompanyNameEd.AfterTextChanged += delegate
            {
                mList[position].CompanyName = castHolder.mCompanyNameEd.Text;
                IsDataChange = true;
            };

            castHolder.mDesignationEd.AfterTextChanged += delegate
            {
                mList[position].Designation = castHolder.mDesignationEd.Text;
                IsDataChange = true;
            };

            castHolder.mDescriptionEd.AfterTextChanged += delegate
            {
                mList[position].JobDescription = castHolder.mDescriptionEd.Text;
                IsDataChange = true;
            };

            castHolder.mJoiningDateEd.AfterTextChanged += delegate
            {
                mList[position].JoiningDate = castHolder.mJoiningDateEd.Text;
                IsDataChange = true;
            };

            // This handler also runs when the switch handler sets the field's text, writing the
            // same value into LeavingDate again.
            castHolder.mLeavingDateEd.AfterTextChanged += delegate
            {
                mList[position].LeavingDate = castHolder.mLeavingDateEd.Text;
                IsDataChange = true;
            };

            // Both the model flag and IsDataChange are updated before the leaving date is adjusted
            // to match.
            castHolder.mIsCurrentlyEmployed.CheckedChange += delegate
            {
                mList[position].IsCurrentEmployed = castHolder.mIsCurrentlyEmployed.Checked;
                IsDataChange = true;

                if (mList[position].IsCurrentEmployed)
                {
                    castHolder.mLeavingDateEd.Text = mParent.Resources.GetString(Resource.String.present);
                    mList[position].LeavingDate = mParent.Resources.GetString(Resource.String.present);
                    castHolder.mLeavingDateEd.Enabled = false;
                }
                else
                {
                    // Switching off clears the leaving date rather than restoring an earlier one,
                    // so the user must pick a new date.
                    castHolder.mLeavingDateEd.Text = string.Empty;
                    mList[position].LeavingDate = string.Empty;
                    castHolder.mLeavingDateEd.Enabled = true;
                }
            };

            // Event handler for the delete button on the viewholder.
            castHolder.mDeleteBtn.Click += delegate
            {
                Intent intent = new Intent(mParent.Context, typeof(YesNoDialogActivity));
                intent.PutExtra(Constant.YES_NO_ICON_ID, Resource.Mipmap.doc_logo_2);
                intent.PutExtra(Constant.YES_NO_TITLE_ID, Resource.String.are_you_sure);
                intent.PutExtra(Constant.YES_NO_DESCRIPTION_ID, Resource.String.delete_work_experience_detail);
                intent.PutExtra(Constant.WORK_EXP_DELETE_POSITION, position);

                ((AppCompatActivity)mParent.Context).StartActivityForResult(intent,
                    Constant.WORK_EXP_ACTIVITY_DELETE_REQUEST_CODE);
            };

            castHolder.mJoiningDateEd.Click += delegate
            {
                // A new fragment is created per tap and given the joining-date field as its
                // target. It is shown under the "datePicker" tag through the activity's support
                // fragment manager.
                DatePickerFragment frag = new DatePickerFragment();
                frag.SetDateView(castHolder.mJoiningDateEd);
                frag.Show(((AppCompatActivity)(mParent.Context)).SupportFragmentManager, "datePicker");
            };

            castHolder.mLeavingDateEd.Click += delegate
            {
                // The leaving-date field is disabled while the switch is on, so in that state this
                // picker cannot be opened from it.
                DatePickerFragment frag = new DatePickerFragment();
                frag.SetDateView(castHolder.mLeavingDateEd);
                frag.Show(((AppCompatActivity)(mParent.Context)).SupportFragmentManager, "datePicker");
            };
        }

        private class WorkExperienceViewHolder : RecyclerView.ViewHolder
        {
            public ImageButton mDeleteBtn { get; private set; }
            public EditText mCompanyNameEd { get; private set; }
            public EditText mDesignationEd { get; private set; }
            public EditText mDescriptionEd { get; private set; }
            public Switch mIsCurrentlyEmployed { get; private set; }
            public EditText mJoiningDateEd { get; private set; }
            public EditText mLeavingDateEd { get; private set; }

            public WorkExperienceViewHolder(View itemView) : base(itemView)
            {
                mDeleteBtn = itemView.FindViewById<ImageButton>(Resource.Id.id_delete_btn);
                mCompanyNameEd = itemView.FindViewById<EditText>(Resource.Id.id_company_name_ed);
                mDesignationEd = itemView.FindViewById<EditText>(Resource.Id.id_designation_ed);
                mDescriptionEd = itemView.FindViewById<EditText>(Resource.Id.id_job_description_ed);
                mIsCurrentlyEmployed = itemView.FindViewById<Switch>(Resource.Id.id_job_switch);
                mJoiningDateEd = itemView.FindViewById<EditText>(Resource.Id.id_joining_date_ed);
                mLeavingDateEd = itemView.FindViewById<EditText>(Resource.Id.id_leaving_date_ed);
            }
        }
    }
}
