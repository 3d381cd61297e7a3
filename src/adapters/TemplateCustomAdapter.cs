/*
 * Shows a checklist of resume sections and writes each tick straight into the matching
 * SectionDisplayModel's IsVisible. Sections not marked changeable keep their stored visibility,
 * because their checkbox is hidden.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using docxresumecreator.Models;

namespace docxresumecreator.adapters
{
    public class TemplateCustomAdapter : RecyclerView.Adapter
    {
        public List<SectionDisplayModel> mList = new List<SectionDisplayModel>();

        public override int ItemCount
        {
            get { return mList.Count; }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var adapterView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.template_custom_item, parent, false);
            // Not recyclable, so each checkbox handler stays tied to the one position it captured.
            return new TemplateCustomViewHolder(adapterView)
            {
                IsRecyclable = false
            };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            TemplateCustomViewHolder castHolder = holder as TemplateCustomViewHolder;
            castHolder.mSectionName.Text = mList[position].SectionName;
            // Checked is set before CheckedChange is subscribed, so showing the row does not
            // rewrite IsVisible.
            castHolder.mIsVisible.Checked = mList[position].IsVisible;

            // Invisible rather than Gone hides the checkbox but keeps its space in the row layout.
            if (!mList[position].IsChangeable)
            {
                castHolder.mIsVisible.Visibility = ViewStates.Invisible;
            }

            castHolder.mIsVisible.CheckedChange += delegate
            {
                mList[position].IsVisible = castHolder.mIsVisible.Checked;
            };
        }

        private class TemplateCustomViewHolder : RecyclerView.ViewHolder
        {
            public TextView mSectionName;
            public CheckBox mIsVisible;

            public TemplateCustomViewHolder(View itemView) : base(itemView)
            {
                mSectionName = itemView.FindViewById<TextView>(Resource.Id.sectionName);
                mIsVisible = itemView.FindViewById<CheckBox>(Resource.Id.isVisibleChkBx);
            }
        }
    }
}
