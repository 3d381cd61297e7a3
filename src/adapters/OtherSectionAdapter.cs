/*
 * Lists custom sections by name; from each row the user can open that section's entries or ask to
 * delete it. Both actions identify the section by its Id rather than by its list position. Edit
 * starts OtherSectionItemActivity directly. Delete goes through a confirmation activity, and the
 * hosting AppCompatActivity receives its result.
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
    public class OtherSectionAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Captured in OnCreateViewHolder to supply the Context that the click handlers use to
        /// start activities.
        /// </summary>
        private ViewGroup mParent;

        public List<SectionModel> mList = new List<SectionModel>();

        public override int ItemCount
        {
            get { return mList.Count; }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            mParent = parent;
            var adapterView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.other_section, parent, false);
            // Not recyclable, so the handlers attached in OnBindViewHolder stay tied to the item
            // they captured.
            return new OtherSectionViewHolder(adapterView)
            {
                IsRecyclable = false
            };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            OtherSectionViewHolder castHolder = holder as OtherSectionViewHolder;
            castHolder.mOtherSectionNameEd.Text = mList[position].Name;

            // Shared by the edit button and the whole row, so both open the same screen. Id.Value
            // throws when the section has no Id, so every listed section must already carry one.
            void Editfunction(object sender, System.EventArgs e)
            {
                Intent intent = new Intent(mParent.Context, typeof(OtherSectionItemActivity));
                intent.PutExtra(Constant.SECTION_ID, mList[position].Id.Value);
                mParent.Context.StartActivity(intent);
            }

            castHolder.mEditBtn.Click += Editfunction;
            castHolder.mLinearLayout.Click += Editfunction;

            // Passes the section Id instead of the position. The hosting AppCompatActivity gets
            // the answer under OTHER_SECTION_ACTIVITY_DELETE_REQUEST_CODE, and the cast needs the
            // Context to be one.
            castHolder.mDeleteBtn.Click += delegate
            {
                Intent intent = new Intent(mParent.Context, typeof(YesNoDialogActivity));
                intent.PutExtra(Constant.YES_NO_ICON_ID, Resource.Drawable.warning);
                intent.PutExtra(Constant.YES_NO_TITLE_ID, Resource.String.deleteConfirmation);
                intent.PutExtra(Constant.YES_NO_DESCRIPTION_ID, Resource.String.DeleteOtherSectionDecription);
                intent.PutExtra(Constant.SECTION_OTHER_DELETE_ID, mList[position].Id.Value);
                (mParent.Context as AppCompatActivity).StartActivityForResult(intent, Constant.OTHER_SECTION_ACTIVITY_DELETE_REQUEST_CODE);
            };
        }

        /// <summary>
        /// Looks up the edit and delete buttons, the name field and the clickable row layout once
        /// per holder.
        /// </summary>
        private class OtherSectionViewHolder : RecyclerView.ViewHolder
        {
            public ImageButton mDeleteBtn;
            public ImageButton mEditBtn;

            public LinearLayout mLinearLayout;
            public EditText mOtherSectionNameEd;

            public OtherSectionViewHolder(View itemView) : base(itemView)
            {
                mEditBtn = itemView.FindViewById<ImageButton>(Resource.Id.editBtn);
                mDeleteBtn = itemView.FindViewById<ImageButton>(Resource.Id.otherSectionDeleteBtn);
                mOtherSectionNameEd = itemView.FindViewById<EditText>(Resource.Id.sectionNameEd);
                mLinearLayout = itemView.FindViewById<LinearLayout>(Resource.Id.otherSectionLinearLayout);
            }
        }
    }
}
