/*
 * Supplies list rows for the resume editor and for the language picker. InterestAdapter,
 * LanguageAdapter and SkillAdapter share one pattern: each row shows an entry's title and details
 * in editable fields that write back into mList and set IsDataChange. Each row's delete button
 * opens a yes/no dialog for result through the hosting activity, passing the row position.
 * AchievementActivity shows how a host consumes these members: confirmed rows move into
 * mDeleteList, and the flag and both lists drive saving. LanguageSettingAdapter is a plain
 * ArrayAdapter that shows a flag and a country name per LanguageModel, reusing rows through a
 * tag-held view holder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using docxresumecreator.Activities;
using docxresumecreator.Constants;
using docxresumecreator.Models;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.Utilities;
using Google.Android.Material.TextField;
using static Android.Icu.Text.Transliterator;
using AndroidX.AppCompat.App;
using Android.Provider;
using Java.Util;
using Java.Text;
using SignaturePad;
namespace docxresumecreator.Adapters
{
    public class InterestAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Caches the row's delete button and its two text fields so that binding does not search
        /// the view tree again.
        /// </summary>
        private class InterestViewHolder : RecyclerView.ViewHolder
        {
            public ImageButton mDeleteBtn;
            public EditText mTitleEd;
            public EditText mDetailEd;
            public InterestViewHolder(View itemView) : base(itemView)
            {
                mDeleteBtn = itemView.FindViewById<ImageButton>(Resource.Id.DeleteButton);
                mTitleEd = itemView.FindViewById<EditText>(Resource.Id.TitleEditText);
                mDetailEd = itemView.FindViewById<EditText>(Resource.Id.DetailEditText);
            }
        }

        // region member variables
        public List<EntryModel> mDeleteList = new List<EntryModel>();
        /// <summary>
        /// The entries shown, one row each. The adapter edits these objects in place; a host that
        /// replaces the whole list must call NotifyDataSetChanged.
        /// </summary>
        public List<EntryModel> mList = new List<EntryModel>();
        /// <summary>
        /// Set from the RecyclerView in OnCreateViewHolder and used only for its Context when a
        /// delete button is pressed, which can only happen after a row has been created.
        /// </summary>
        private ViewGroup mParent = null;
        // end region

        // region property
        public bool IsDataChange { get; set; }
        public override int ItemCount { get => mList.Count; }
        // end region

        // region implement virtual method
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            mParent = parent;
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.adapter_viewholder_edit_entry, parent, false);
            var h = new InterestViewHolder(itemView);
            // Marked not recyclable, so RecyclerView keeps this holder out of its recycled pool.
            // The handlers added in OnBindViewHolder capture that binding's position.
            h.IsRecyclable = false;
            return h;
        }
        
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var castHolder = holder as InterestViewHolder;
            // The text is filled before the handlers below are attached, so on a holder's first
            // bind, loading values from the model does not run them.
            castHolder.mTitleEd.Text = mList[position].Title;
            castHolder.mDetailEd.Text = mList[position].Details;
            // Each edit copies the field back into the entry at the captured position and marks
            // the list changed, which is the flag the host's unsaved-changes check reads.
            castHolder.mTitleEd.AfterTextChanged += (a, b) =>
            {
                mList[position].Title = castHolder.mTitleEd.Text;
                IsDataChange = true;
            };
            castHolder.mDetailEd.AfterTextChanged += (a, b) =>
            {
                mList[position].Details = castHolder.mDetailEd.Text;
                IsDataChange = true;
            };
            // The position is sent to the dialog and comes back in its result. The hosting
            // activity, the parent RecyclerView's Context cast to AppCompatActivity, receives it
            // under the interest delete request code.
            castHolder.mDeleteBtn.Click += (a, b) =>
            {
                var intent = new Intent(mParent.Context, typeof(YesNoDialogActivity));
                intent.PutExtra(Constant.YES_NO_ICON_ID, Resource.Drawable.DeleteRed);
                intent.PutExtra(Constant.YES_NO_TITLE_ID, Resource.String.TitleDeleteOption);
                intent.PutExtra(Constant.YES_NO_DESCRIPTION_ID, Resource.String.DescriptionDeleteInterest);
                intent.PutExtra(Constant.INTEREST_DELETE_POSITION, position);
                (mParent.Context as AppCompatActivity).StartActivityForResult(intent, Constant.INTEREST_ACTIVITY_DELETE_REQUEST_CODE);
            };
        }

        // end region
    }

    /// <summary>
    /// Same row editing and delete flow as InterestAdapter, with its own row layout, delete
    /// description, position key and request code.
    /// </summary>
    public class LanguageAdapter : RecyclerView.Adapter
    {
        private class LanguageViewHolder : RecyclerView.ViewHolder
        {
            public ImageButton mDeleteBtn;
            public EditText mTitleEd;
            public EditText mDetailEd;
            public LanguageViewHolder(View itemView) : base(itemView)
            {
                mDeleteBtn = itemView.FindViewById<ImageButton>(Resource.Id.DeleteButton);
                mTitleEd = itemView.FindViewById<EditText>(Resource.Id.TitleEditText);
                mDetailEd = itemView.FindViewById<EditText>(Resource.Id.DetailEditText);
            }
        }

        // region member variables
        public List<EntryModel> mDeleteList = new List<EntryModel>();
        public List<EntryModel> mList = new List<EntryModel>();
        private ViewGroup mParent = null;
        // end region

        // region property
        public bool IsDataChange { get; set; }
        public override int ItemCount { get => mList.Count; }
        // end region

        // region implement virtual method
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            mParent = parent;
            // Uses the language row layout, but the holder still expects the same delete button
            // and text field ids.
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.adapter_viewholder_language, parent, false);
            var h = new LanguageViewHolder(itemView);
            h.IsRecyclable = false;
            return h;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var castHolder = holder as LanguageViewHolder;
            castHolder.mTitleEd.Text = mList[position].Title;
            castHolder.mDetailEd.Text = mList[position].Details;
            castHolder.mTitleEd.AfterTextChanged += (a, b) =>
            {
                mList[position].Title = castHolder.mTitleEd.Text;
                IsDataChange = true;
            };
            castHolder.mDetailEd.AfterTextChanged += (a, b) =>
            {
                mList[position].Details = castHolder.mDetailEd.Text;
                IsDataChange = true;
            };
            castHolder.mDeleteBtn.Click += (a, b) =>
            {
                var intent = new Intent(mParent.Context, typeof(YesNoDialogActivity));
                intent.PutExtra(Constant.YES_NO_ICON_ID, Resource.Drawable.DeleteRed);
                intent.PutExtra(Constant.YES_NO_TITLE_ID, Resource.String.TitleDeleteOption);
                intent.PutExtra(Constant.YES_NO_DESCRIPTION_ID, Resource.String.DescriptionDeleteLanguage);
                // The language position key and request code let the host's OnActivityResult tell
                // this dialog apart from the others.
                intent.PutExtra(Constant.LANGUAGE_DELETE_POSITION, position);
                (mParent.Context as AppCompatActivity).StartActivityForResult(intent, Constant.LANGUAGE_ACTIVITY_DELETE_REQUEST_CODE);
            };
        }

        // end region
    }

    /// <summary>
    /// Shows one LanguageModel per row as a flag image and a country name taken from string
    /// resources.
    /// </summary>
    public class LanguageSettingAdapter : ArrayAdapter<LanguageModel>
    {
        /// <summary>
        /// Derives from Java.Lang.Object so that an instance can be stored in View.Tag, which holds
        /// only Java objects.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public ImageView mImageView;
            public TextView mTextView;
        }

        // region member variable
        private List<LanguageModel> mModels;
        private Context mContext;
        // end region

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = null;
            // A row is inflated and its views cached in the tag only when no recycled view is
            // passed in. A reused convertView already carries its holder, so the cast below works
            // on both paths.
            if (convertView == null)
            {
                var inflater = LayoutInflater.From(mContext);
                // Inflated with a null root, so the layout parameters on the row's root element
                // are not applied against the parent.
                view = inflater.Inflate(Resource.Layout.adapter_listview_language_setting, null);
                var viewHolder = new ViewHolder();
                viewHolder.mTextView = view.FindViewById<TextView>(Resource.Id.LanguageName);
                viewHolder.mImageView = view.FindViewById<ImageView>(Resource.Id.LanguageIcon);
                view.Tag = viewHolder;
            } else
            {
                view = convertView;
            }
            var holder = (ViewHolder)view.Tag;

            // Each model supplies resource ids. The name is resolved through the context's
            // resources, so it follows the locale of that context.
            holder.mTextView.Text = mContext.Resources.GetString(mModels[position].GetCountryNameResourceId());
            holder.mImageView.SetImageResource(mModels[position].GetFlagResourceId());

            return view;
        }

        /// <summary>
        /// Keeps its own reference to the same list handed to the base ArrayAdapter, and GetView
        /// reads from it by position.
        /// </summary>
        public LanguageSettingAdapter(Context context, List<LanguageModel> models) : base(context, Resource.Layout.adapter_listview_language_setting, models)
        {
            this.mContext = context;
            this.mModels = models;
        }
    }

    /// <summary>
    /// Same as InterestAdapter apart from the skill row layout, delete description, position key
    /// and request code.
    /// </summary>
    public class SkillAdapter : RecyclerView.Adapter
    {
        private class SkillViewHolder : RecyclerView.ViewHolder
        {
            public ImageButton mDeleteBtn;
            public EditText mTitleEd;
            public EditText mDetailEd;
            public SkillViewHolder(View itemView) : base(itemView)
            {
                mDeleteBtn = itemView.FindViewById<ImageButton>(Resource.Id.DeleteButton);
                mTitleEd = itemView.FindViewById<EditText>(Resource.Id.TitleEditText);
                mDetailEd = itemView.FindViewById<EditText>(Resource.Id.DetailEditText);
            }
        }

        // region member variables
        public List<EntryModel> mDeleteList = new List<EntryModel>();
        public List<EntryModel> mList = new List<EntryModel>();
        private ViewGroup mParent = null;
        // end region

        // region property
        public bool IsDataChange { get; set; }
        public override int ItemCount { get => mList.Count; }
        // end region

        // region implement virtual method
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            mParent = parent;
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.adapter_viewholder_skill, parent, false);
            var h = new SkillViewHolder(itemView);
            h.IsRecyclable = false;
            return h;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var castHolder = holder as SkillViewHolder;
            castHolder.mTitleEd.Text = mList[position].Title;
            castHolder.mDetailEd.Text = mList[position].Details;
            castHolder.mTitleEd.AfterTextChanged += (a, b) =>
            {
                mList[position].Title = castHolder.mTitleEd.Text;
                IsDataChange = true;
            };
            castHolder.mDetailEd.AfterTextChanged += (a, b) =>
            {
                mList[position].Details = castHolder.mDetailEd.Text;
                IsDataChange = true;
            };
            castHolder.mDeleteBtn.Click += (a, b) =>
            {
                var intent = new Intent(mParent.Context, typeof(YesNoDialogActivity));
                intent.PutExtra(Constant.YES_NO_ICON_ID, Resource.Drawable.DeleteRed);
                intent.PutExtra(Constant.YES_NO_TITLE_ID, Resource.String.TitleDeleteOption);
                intent.PutExtra(Constant.YES_NO_DESCRIPTION_ID, Resource.String.DescriptionDeleteSkill);
                // The skill position key lets the host find which row of this adapter's list the
                // confirmed delete refers to.
                intent.PutExtra(Constant.SKILL_DELETE_POSITION, position);
                (mParent.Context as AppCompatActivity).StartActivityForResult(intent, Constant.SKILL_ACTIVITY_DELETE_REQUEST_CODE);
            };
        }

        // end region
    }
}
