/*
 * Shows each reference as an editable card with five text fields that write straight back into the
 * matching ReferenceModel and set IsDataChange on any edit. OnCreateViewHolder saves the parent
 * view group. OnBindViewHolder uses that group's Context when the delete button starts a
 * confirmation activity. The result of that activity, keyed by the row position, goes to the
 * hosting AppCompatActivity; this class removes nothing itself.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using docxresumecreator.Activities;
using docxresumecreator.Constants;
using docxresumecreator.Persistent.Entities;

namespace docxresumecreator.adapters
{
    public class ReferenceAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Saved in OnCreateViewHolder so the delete handler can reach the hosting Context.
        /// </summary>
        private ViewGroup mParent;

        public List<ReferenceModel> mList = new List<ReferenceModel>();
        public List<ReferenceModel> mDeleteList = new List<ReferenceModel>();
        /// <summary>
        /// Only ever set to true here, by the field handlers in OnBindViewHolder.
        /// </summary>
        public bool IsDataChange { get; set; }

        public override int ItemCount
        {
            get { return mList.Count; }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            mParent = parent;
            var adapterView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.reference_item, parent, false);
            // Not recyclable, so a holder is not handed to another item after its handlers have
            // captured a position.
            return new ReferenceViewHolder(adapterView)
            {
                IsRecyclable = false
            };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ReferenceViewHolder castHolder = holder as ReferenceViewHolder;
            // All five fields are filled before any handler is attached, so showing a row does not
            // flag a change. Each handler then copies its field back into the same property it was
            // filled from.
            castHolder.mFullNameEd.Text = mList[position].FullName;
            castHolder.mDesignationEd.Text = mList[position].Designation;
            castHolder.mOrganizationEd.Text = mList[position].Organization;
            castHolder.mEmailEd.Text = mList[position].EmailAddress;
            castHolder.mPhoneEd.Text = mList[position].PhoneNumber;

            // Each AfterTextChanged copies the field's whole text into the model, so the model
            // follows the screen keystroke by keystroke.
            castHolder.mFullNameEd.AfterTextChanged += delegate
            {
                mList[position].FullName = castHolder.mFullNameEd.Text;
                IsDataChange = true;
            };

            castHolder.mDesignationEd.AfterTextChanged += delegate
            {
                mList[position].Designation = castHolder.mDesignationEd.Text;
                IsDataChange = true;
            };

            castHolder.mOrganizationEd.AfterTextChanged += delegate
            {
                mList[position].Organization = castHolder.mOrganizationEd.Text;
                IsDataChange = true;
            };

            castHolder.mEmailEd.AfterTextChanged += delegate
            {
                mList[position].EmailAddress = castHolder.mEmailEd.Text;
                IsDataChange = true;
            };

            castHolder.mPhoneEd.AfterTextChanged += delegate
            {
                mList[position].PhoneNumber = castHolder.mPhoneEd.Text;
                IsDataChange = true;
            };

            // Asks for confirmation only, passing the icon, title and text resource ids and the
            // row position. The reply comes to the hosting activity under
            // REFERENCE_ACTIVITY_DELETE_REQUEST_CODE, and the cast needs the Context to be an
            // AppCompatActivity.
            castHolder.mDeleteBtn.Click += delegate
            {
                Intent intent = new Intent(mParent.Context, typeof(YesNoDialogActivity));
                intent.PutExtra(Constant.YES_NO_ICON_ID, Resource.Drawable.warning);
                intent.PutExtra(Constant.YES_NO_TITLE_ID, Resource.String.deleteConfirmation);
                intent.PutExtra(Constant.YES_NO_DESCRIPTION_ID, Resource.String.DeleteReferenceDecription);
                intent.PutExtra(Constant.REFERENCE_DELETE_POSITION, position);
                (mParent.Context as AppCompatActivity).StartActivityForResult(intent, Constant.REFERENCE_ACTIVITY_DELETE_REQUEST_CODE);
            };
        }

        /// <summary>
        /// Finds the delete button and the five text fields once, when the card is created.
        /// </summary>
        private class ReferenceViewHolder : RecyclerView.ViewHolder
        {
            public ImageButton mDeleteBtn;
            public EditText mFullNameEd;
            public EditText mDesignationEd;
            public EditText mOrganizationEd;
            public EditText mEmailEd;
            public EditText mPhoneEd;

            public ReferenceViewHolder(View itemView) : base(itemView)
            {
                mDeleteBtn = itemView.FindViewById<ImageButton>(Resource.Id.referenceDeleteBtn);
                mFullNameEd = itemView.FindViewById<EditText>(Resource.Id.fullNameEd);
                mDesignationEd = itemView.FindViewById<EditText>(Resource.Id.designationEd);
                mOrganizationEd = itemView.FindViewById<EditText>(Resource.Id.organizationEd);
                mEmailEd = itemView.FindViewById<EditText>(Resource.Id.emailEd);
                mPhoneEd = itemView.FindViewById<EditText>(Resource.Id.phoneEd);
            }
        }
    }
}
