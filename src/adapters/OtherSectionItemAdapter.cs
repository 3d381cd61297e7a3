/*
 * Shows the entries of one custom section as editable title and detail pairs. Each edit is copied
 * back into the matching EntryModel and sets IsDataChange. The parent view group saved in
 * OnCreateViewHolder supplies the Context for the delete button. That button only launches a
 * confirmation activity with the row position and leaves removal to whoever handles the result.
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
    public class OtherSectionItemAdapter : RecyclerView.Adapter
    {
        private ViewGroup mParent;

        public List<EntryModel> mList = new List<EntryModel>();
        public List<EntryModel> mDeleteList = new List<EntryModel>();
        /// <summary>
        /// This class only ever sets it to true, from the two text handlers.
        /// </summary>
        public bool IsDataChange { get; set; }

        public override int ItemCount
        {
            get { return mList.Count; }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            mParent = parent;
            var adapterView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.other_section_item, parent, false);
            // Kept out of recycling so each holder's handlers keep the position they captured at
            // bind time.
            return new OtherSectionItemViewHolder(adapterView)
            {
                IsRecyclable = false
            };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            OtherSectionItemViewHolder castHolder = holder as OtherSectionItemViewHolder;
            // Text is assigned before the AfterTextChanged handlers are attached, so loading a row
            // does not flag a change.
            castHolder.mTitleEd.Text = mList[position].Title;
            castHolder.mDetailEd.Text = mList[position].Details;

            castHolder.mTitleEd.AfterTextChanged += delegate
            {
                mList[position].Title = castHolder.mTitleEd.Text;
                IsDataChange = true;
            };

            castHolder.mDetailEd.AfterTextChanged += delegate
            {
                mList[position].Details = castHolder.mDetailEd.Text;
                IsDataChange = true;
            };

            // Sends the position rather than the entry, so the receiver must match it against
            // mList as it stood when the dialog opened. The cast requires the Context to be an
            // AppCompatActivity.
            castHolder.mDeleteBtn.Click += delegate
            {
                Intent intent = new Intent(mParent.Context, typeof(YesNoDialogActivity));
                intent.PutExtra(Constant.YES_NO_ICON_ID, Resource.Drawable.warning);
                intent.PutExtra(Constant.YES_NO_TITLE_ID, Resource.String.deleteConfirmation);
                intent.PutExtra(Constant.YES_NO_DESCRIPTION_ID, Resource.String.DeleteEntryDecription);
                intent.PutExtra(Constant.OTHER_SECTION_ITEM_DELETE_POSITION, position);
                (mParent.Context as AppCompatActivity).StartActivityForResult(intent, Constant.OTHER_SECTION_ITEM_ACTIVITY_DELETE_REQUEST_CODE);
            };
        }

        private class OtherSectionItemViewHolder : RecyclerView.ViewHolder
        {
            public ImageButton mDeleteBtn;
            public EditText mTitleEd;
            public EditText mDetailEd;


            /// <summary>
            /// Finds the delete button and the title and detail fields by id once, when the holder
            /// is created.
            /// </summary>
            public OtherSectionItemViewHolder(View itemView) : base(itemView)
            {
                mDeleteBtn = itemView.FindViewById<ImageButton>(Resource.Id.otherSectionItemDeleteBtn);
                mTitleEd = itemView.FindViewById<EditText>(Resource.Id.titleEd);
                mDetailEd = itemView.FindViewById<EditText>(Resource.Id.detailEd);

            }
        }
    }
}
