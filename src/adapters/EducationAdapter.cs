/*
 * Shows each education entry of mList as an editable card and writes every edit straight back into
 * the matching EducationModel, setting IsDataChange as it goes. OnCreateViewHolder inflates the
 * card and keeps the parent view group. OnBindViewHolder uses that group's Context and Resources
 * to fill the fields and attach the text, switch, date and delete handlers. Deletion does not
 * happen here: the delete button starts a confirmation activity for a result and passes the row
 * position, and the hosting AppCompatActivity receives the answer.
 */
using System.Collections.Generic;
using System.Globalization;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using docxresumecreator.Activities;
using docxresumecreator.Constants;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.Utilities;

namespace docxresumecreator.adapters
{
    public class EducationAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Set in OnCreateViewHolder, which RecyclerView runs before binding the holder it returns,
        /// so the bind handlers can reach the hosting Context and Resources.
        /// </summary>
        private ViewGroup mParent;

        public List<EducationModel> mList = new List<EducationModel>();
        public List<EducationModel> mDeleteList = new List<EducationModel>();
        /// <summary>
        /// This class only ever sets it to true, from the edit and switch handlers attached in
        /// OnBindViewHolder.
        /// </summary>
        public bool IsDataChange { get; set; }

        public override int ItemCount
        {
            get { return mList.Count; }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            mParent = parent;
            var adapterView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.education_item, parent, false);
            // IsRecyclable = false stops RecyclerView from handing this holder to another item
            // after its handlers have captured a position.
            return new EducationViewHolder(adapterView)
            {
                IsRecyclable = false
            };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            EducationViewHolder castHolder = holder as EducationViewHolder;
            // The fields are filled before any handler is attached, so loading a row does not run
            // the AfterTextChanged logic or flag a change.
            castHolder.mCourseDegreeEd.Text = mList[position].CourseDegree;
            castHolder.mSchoolCollegeUniversityEd.Text = mList[position].Organization;
            castHolder.mMarkEd.Text = mList[position].Mark.ToString(CultureInfo.InvariantCulture);
            castHolder.mStartDateEd.Text = mList[position].StartDate;
            castHolder.mEndDateEd.Text = mList[position].EndDate;
            castHolder.mIsPursing.Checked = mList[position].IsPursuing;

            // A pursuing entry shows the localized Present string as its end date and stores that
            // string in the model too. The field is disabled so it can't be edited.
            if (mList[position].IsPursuing)
            {
                castHolder.mEndDateEd.Text = mParent.Resources.GetString(Resource.String.Present);
                mList[position].EndDate = mParent.Resources.GetString(Resource.String.Present);
                castHolder.mEndDateEd.Enabled = false;
            }
            else
            {
                castHolder.mEndDateEd.Enabled = true;
            }

            castHolder.mCourseDegreeEd.AfterTextChanged += delegate
            {
                mList[position].CourseDegree = castHolder.mCourseDegreeEd.Text;
                IsDataChange = true;
            };

            castHolder.mSchoolCollegeUniversityEd.AfterTextChanged += delegate
            {
                mList[position].Organization = castHolder.mSchoolCollegeUniversityEd.Text;
                IsDataChange = true;
            };

            // Mark is parsed with the invariant culture, so the dot is the decimal separator. For
            // example, "3.75" stores 3.75, while an empty or non-numeric text throws and stores 0.
            castHolder.mMarkEd.AfterTextChanged += delegate
            {
                try
                {
                    mList[position].Mark = double.Parse(castHolder.mMarkEd.Text, CultureInfo.InvariantCulture);
                }
                catch (System.Exception)
                {
                    mList[position].Mark = 0;
                }

                IsDataChange = true;
            };

            castHolder.mStartDateEd.AfterTextChanged += delegate
            {
                mList[position].StartDate = castHolder.mStartDateEd.Text;
                IsDataChange = true;
            };

            castHolder.mEndDateEd.AfterTextChanged += delegate
            {
                mList[position].EndDate = castHolder.mEndDateEd.Text;
                IsDataChange = true;
            };


            // Switching on puts Present in the end date and locks the field. Switching off clears
            // the end date in both the view and the model and unlocks the field. Setting the
            // field's Text also fires its AfterTextChanged, which writes the same value to
            // EndDate.
            castHolder.mIsPursing.CheckedChange += delegate
            {
                mList[position].IsPursuing = castHolder.mIsPursing.Checked;
                IsDataChange = true;

                if (mList[position].IsPursuing)
                {
                    castHolder.mEndDateEd.Text = mParent.Resources.GetString(Resource.String.Present);
                    mList[position].EndDate = mParent.Resources.GetString(Resource.String.Present);
                    castHolder.mEndDateEd.Enabled = false;
                }
                else
                {
                    castHolder.mEndDateEd.Text = string.Empty;
                    mList[position].EndDate = string.Empty;
                    castHolder.mEndDateEd.Enabled = true;
                }
            };

            // This only asks for confirmation. The dialog gets the warning icon, title and text
            // resource ids plus this position, and the reply reaches the hosting activity under
            // EDUCATION_ACTIVITY_DELETE_REQUEST_CODE. The cast needs the Context to be an
            // AppCompatActivity.
            castHolder.mDeleteBtn.Click += delegate
            {
                Intent intent = new Intent(mParent.Context, typeof(YesNoDialogActivity));
                intent.PutExtra(Constant.YES_NO_ICON_ID, Resource.Drawable.warning);
                intent.PutExtra(Constant.YES_NO_TITLE_ID, Resource.String.deleteConfirmation);
                intent.PutExtra(Constant.YES_NO_DESCRIPTION_ID, Resource.String.DeleteEducationDecription);
                intent.PutExtra(Constant.EDUCATION_DELETE_POSITION, position);
                (mParent.Context as AppCompatActivity).StartActivityForResult(intent, Constant.EDUCATION_ACTIVITY_DELETE_REQUEST_CODE);
            };

            // Tapping a date field opens a DatePickerFragment given that field, shown through the
            // activity's support fragment manager under the tag datePicker.
            castHolder.mStartDateEd.Click += delegate
            {
                DatePickerFragment fragment = new DatePickerFragment();
                fragment.SetDateView(castHolder.mStartDateEd);
                fragment.Show((mParent.Context as AppCompatActivity).SupportFragmentManager, "datePicker");
            };

            castHolder.mEndDateEd.Click += delegate
            {
                DatePickerFragment fragment = new DatePickerFragment();
                fragment.SetDateView(castHolder.mEndDateEd);
                fragment.Show((mParent.Context as AppCompatActivity).SupportFragmentManager, "datePicker");
            };
        }

        /// <summary>
        /// Looks up the card's delete button, text fields and switch by id once, when the holder is
        /// built.
        /// </summary>
        private class EducationViewHolder : RecyclerView.ViewHolder
        {
            public ImageButton mDeleteBtn;
            public EditText mCourseDegreeEd;
            public EditText mSchoolCollegeUniversityEd;
            public EditText mMarkEd;
            public Switch mIsPursing;
            public EditText mStartDateEd;
            public EditText mEndDateEd;

            public EducationViewHolder(View itemView) : base(itemView)
            {
                mDeleteBtn = itemView.FindViewById<ImageButton>(Resource.Id.educationDeleteBtn);
                mCourseDegreeEd = itemView.FindViewById<EditText>(Resource.Id.courseDegreeEd);
                mSchoolCollegeUniversityEd = itemView.FindViewById<EditText>(Resource.Id.schoolCollegeUniversityEd);
                mMarkEd = itemView.FindViewById<EditText>(Resource.Id.markEd);
                mIsPursing = itemView.FindViewById<Switch>(Resource.Id.isPursuingSwitch);
                mStartDateEd = itemView.FindViewById<EditText>(Resource.Id.startDateEd);
                mEndDateEd = itemView.FindViewById<EditText>(Resource.Id.endDateEd);
            }
        }
    }
}
