/*
 * Lists resume templates by display name, and tapping a row opens a viewer for that template's
 * PDF. When the adapter is built with isScenario true, each row also shows a Select button. That
 * button starts the resume creation dialog for a result and passes the template and cover letter
 * names. Otherwise the button is removed from the layout.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using docxresumecreator.Activities;
using docxresumecreator.Constants;
using docxresumecreator.Models;

namespace docxresumecreator.adapters
{
    public class TemplateAdapter : RecyclerView.Adapter
    {
        private ViewGroup mParent;
        /// <summary>
        /// Fixed at construction; it decides for every row whether Select is offered.
        /// </summary>
        private bool mIsScenario;

        public List<TemplateModel> mList = new List<TemplateModel>();

        public override int ItemCount
        {
            get { return mList.Count; }
        }

        public TemplateAdapter(bool isScenario)
        {
            this.mIsScenario = isScenario;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            mParent = parent;
            var adapterView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.template_item, parent, false);
            // Not recyclable, so the click handlers bound below keep the position they captured.
            return new TemplateViewHolder(adapterView)
            {
                IsRecyclable = false
            };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            TemplateViewHolder castHolder = holder as TemplateViewHolder;
            // The row shows VirtualTempatePdfName, while the viewer is sent ActualTempatePdfName,
            // so the label and the opened file name can differ.
            castHolder.mTemplateName.Text = mList[position].VirtualTempatePdfName;

            // Visibility is set in both branches, so the button's state never depends on the
            // layout default.
            if (mIsScenario)
            {
                castHolder.mSelectBtn.Visibility = ViewStates.Visible;
                castHolder.mSelectBtn.Click += delegate
                {
                    // The hosting AppCompatActivity receives the dialog's answer under
                    // RESUME_ACTIVITY_CREATION_DIALOG_REQUEST_CODE.
                    Intent intent = new Intent(mParent.Context, typeof(ResumeCreationDialogActivity));
                    intent.PutExtra(Constant.TEMPLATE_NAME, mList[position].TemplateName);
                    intent.PutExtra(Constant.COVER_LETTER_NAME, mList[position].CoverLetter);
                    (mParent.Context as AppCompatActivity).StartActivityForResult(intent, Constant.RESUME_ACTIVITY_CREATION_DIALOG_REQUEST_CODE);
                };
            }
            else
            {
                castHolder.mSelectBtn.Visibility = ViewStates.Gone;
            }

            // The whole row layout is the tap target for the preview, which starts without
            // expecting a result.
            castHolder.mLinearLayout.Click += delegate
            {
                Intent intent = new Intent(mParent.Context, typeof(TemplateViewerActivity));
                intent.PutExtra(Constant.TEMPLATE_PDF_NAME, mList[position].ActualTempatePdfName);
                mParent.Context.StartActivity(intent);
            };
        }

        private class TemplateViewHolder : RecyclerView.ViewHolder
        {
            public TextView mTemplateName;
            public Button mSelectBtn;
            public LinearLayout mLinearLayout;

            public TemplateViewHolder(View itemView) : base(itemView)
            {
                mTemplateName = itemView.FindViewById<TextView>(Resource.Id.templateName);
                mLinearLayout = itemView.FindViewById<LinearLayout>(Resource.Id.templateLinearLayout);
                mSelectBtn = itemView.FindViewById<Button>(Resource.Id.selectBtn);
            }
        }
    }
}
