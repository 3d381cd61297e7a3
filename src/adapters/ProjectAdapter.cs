/*
 * Binds editable ProjectModel rows to a RecyclerView. Each of the five fields writes its edits
 * back into mList[position] and sets IsDataChange. The delete button asks for confirmation through
 * YesNoDialogActivity for a result, carrying the row position. Team size is the only numeric
 * field: it is shown with ToString and parsed back, with any parse failure stored as 0.
 */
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

namespace docxresumecreator.adapters
{
    public class ProjectAdapter : RecyclerView.Adapter
    {
        public List<ProjectModel> mDeleteList = new List<ProjectModel>();
        public List<ProjectModel> mList = new List<ProjectModel>();
        ViewGroup mParent;
        public bool IsDataChange { get; set; } = false;
        public override int ItemCount => mList.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Captured for the delete handler, which casts its context to AppCompatActivity.
            mParent = parent;
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_projects,
                parent, false);

            var vh = new ProjectsViewHolder(itemView);
            // Non-recyclable, so the position captured by this holder's handlers stays the row it
            // was bound to.
            vh.IsRecyclable = false;
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var castHolder = holder as ProjectsViewHolder;

            castHolder.mProjectNameEd.Text = mList[position].ProjectTitle;
            castHolder.mDurationEd.Text = mList[position].Duration;
            castHolder.mRoleEd.Text = mList[position].Role;
            // Team size is shown as text; a stored 0 therefore appears as "0" in the field.
            castHolder.mTeamSizEd.Text = mList[position].TeamSize.ToString();
            castHolder.mDescriptionEd.Text = mList[position].Description;

            // Handlers are attached after the fields are filled, so the initial fill does not
            // count as a data change.
            castHolder.mProjectNameEd.AfterTextChanged += delegate
            {
                mList[position].ProjectTitle = castHolder.mProjectNameEd.Text;
                IsDataChange = true;
            };

            castHolder.mDurationEd.AfterTextChanged += delegate
            {
                mList[position].Duration = castHolder.mDurationEd.Text;
                IsDataChange = true;
            };

            castHolder.mRoleEd.AfterTextChanged += delegate
            {
                mList[position].Role = castHolder.mRoleEd.Text;
                IsDataChange = true;
            };

            castHolder.mTeamSizEd.AfterTextChanged += delegate
            {
                // int.Parse throws on empty, non-numeric or out-of-range text. For example "12"
                // stores 12, while "", "abc" or "99999999999" all fall to the catch.
                try
                {
                    mList[position].TeamSize = int.Parse(castHolder.mTeamSizEd.Text);
                }
                catch (System.Exception)
                {
                    // Only the model is reset to 0; the field keeps whatever the user typed.
                    mList[position].TeamSize = 0;
                }

                IsDataChange = true;
            };

            castHolder.mDescriptionEd.AfterTextChanged += delegate
            {
                mList[position].Description = castHolder.mDescriptionEd.Text;
                IsDataChange = true;
            };

            // Event handler for the delete button on the viewholder.
            castHolder.mDeleteBtn.Click += delegate
            {
                Intent intent = new Intent(mParent.Context, typeof(YesNoDialogActivity));
                intent.PutExtra(Constant.YES_NO_ICON_ID, Resource.Mipmap.doc_logo_2);
                intent.PutExtra(Constant.YES_NO_TITLE_ID, Resource.String.are_you_sure);
                intent.PutExtra(Constant.YES_NO_DESCRIPTION_ID, Resource.String.delete_project_detail);
                // The position is what the result handler for this request code receives to
                // identify the project.
                intent.PutExtra(Constant.PROJECT_DELETE_POSITION, position);

                ((AppCompatActivity)mParent.Context).StartActivityForResult(intent,
                    Constant.PROJECT_ACTIVITY_DELETE_REQUEST_CODE);
            };
        }

        private class ProjectsViewHolder : RecyclerView.ViewHolder
        {
            public ImageButton mDeleteBtn { get; private set; }
            public EditText mProjectNameEd { get; private set; }
            public EditText mDurationEd { get; private set; }
            public EditText mRoleEd { get; private set; }
            public EditText mTeamSizEd { get; private set; }
            public EditText mDescriptionEd { get; private set; }

            public ProjectsViewHolder(View itemView) : base(itemView)
            {
                mDeleteBtn = itemView.FindViewById<ImageButton>(Resource.Id.id_delete_btn);
                mProjectNameEd = itemView.FindViewById<EditText>(Resource.Id.id_project_name_ed);
                mDurationEd = itemView.FindViewById<EditText>(Resource.Id.id_project_duration_ed);
                mRoleEd = itemView.FindViewById<EditText>(Resource.Id.id_role_ed);
                mTeamSizEd = itemView.FindViewById<EditText>(Resource.Id.id_team_size_ed);
                mDescriptionEd = itemView.FindViewById<EditText>(Resource.Id.id_project_description_ed);
            }
        }
    }
}
