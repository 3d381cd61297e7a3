/*
 * Binds a list of EntryModel achievement entries to editable RecyclerView rows. Each row's title
 * and detail fields write edits straight back into mList and set IsDataChange. Each row's delete
 * button opens YesNoDialogActivity for a result and passes the row position. mParent is captured
 * in OnCreateViewHolder and read later by the click handler, so a holder must be created before
 * any delete click can work.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using docxresumecreator.Activities;
using docxresumecreator.Constants;
using docxresumecreator.Persistent.Entities;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using Android.Text;

namespace docxresumecreator.Adapters
{
    public class AchievementAdapter : RecyclerView.Adapter
    {
        public List<EntryModel> mDeleteList = new List<EntryModel>();
        public List<EntryModel> mList = new List<EntryModel>();

        private ViewGroup mParent;
        /// <summary>
        /// Set to true by any edit made through a row and never reset here, so the owner of the
        /// adapter must read it and clear it.
        /// </summary>
        public bool IsDataChange { get; set; } = false;
        public override int ItemCount => mList.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Kept so the delete handler can reach the hosting context. That handler casts the
            // context to AppCompatActivity, so the list must be hosted in one or the cast throws.
            mParent = parent;
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_achievement,
                parent, false);

            var vh = new AchievementViewHolder(itemView);
            // A non-recyclable holder is not handed to another position. This matters because the
            // handlers attached in OnBindViewHolder capture the position they were bound with.
            vh.IsRecyclable = false;
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var castHolder = holder as AchievementViewHolder;

            castHolder.mTitleEd.Text = mList[position].Title;
            castHolder.mDetailEd.Text = mList[position].Details;

            // Subscribed only after both fields are filled, so populating the row does not set
            // IsDataChange; only later typing does.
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

            // Event handler for the delete button on the viewholder.
            castHolder.mDeleteBtn.Click += delegate
            {
                Intent intent = new Intent(mParent.Context, typeof(YesNoDialogActivity));
                intent.PutExtra(Constant.YES_NO_ICON_ID, Resource.Mipmap.doc_logo_2);
                intent.PutExtra(Constant.YES_NO_TITLE_ID, Resource.String.are_you_sure);
                intent.PutExtra(Constant.YES_NO_DESCRIPTION_ID, Resource.String.delete_achievement_detail);
                // The position travels in the intent so the code handling the result for this
                // request code can tell which entry the user confirmed.
                intent.PutExtra(Constant.ACHIEVEMENT_DELETE_POSITION, position);

                ((AppCompatActivity)mParent.Context).StartActivityForResult(intent,
                    Constant.ACHIEVEMENT_ACTIVITY_DELETE_REQUEST_CODE);
            };
        }

        private class AchievementViewHolder : RecyclerView.ViewHolder
        {
            public ImageButton mDeleteBtn { get; private set; }
            public EditText mTitleEd { get; private set; }
            public EditText mDetailEd { get; private set; }

            public AchievementViewHolder(View itemView) : base(itemView)
            {
                mDeleteBtn = itemView.FindViewById<ImageButton>(Resource.Id.id_delete_btn_achievement);
                mTitleEd = itemView.FindViewById<EditText>(Resource.Id.id_title_ed_achievement);
                mDetailEd = itemView.FindViewById<EditText>(Resource.Id.id_detail_ed_achievement);
            }
        }
    }
}
