/*
 * Shows and edits one section's name and its list of entries, with a banner ad. The section is
 * found by the id passed in the intent and its entries are shown in a RecyclerView. On resume, it
 * loads the section with its children on a worker thread and fills the name field and the adapter.
 * It skips this load while edits are pending or when it has just returned from the save prompt or
 * the delete confirmation. Adding, deleting or renaming sets the adapter's IsDataChange flag, and
 * leaving with that flag set opens a yes/no/cancel activity instead of closing. mRequestCode
 * carries the last request code from OnActivityResult into the following OnResume, and OnPause
 * resets it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using docxresumecreator.adapters;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.Utilities;
using docxresumecreator.ViewModels;
using System;
using System.Threading.Tasks;
using static docxresumecreator.Constants.Constant;
using static docxresumecreator.Utilities.FlagKeepScreen;

namespace docxresumecreator.Activities
{
    /// <summary>
    /// The activity stays in portrait, and it handles orientation and keyboard changes itself
    /// instead of being recreated, so its fields and adapter contents survive them.
    /// </summary>
    [Activity(
    ScreenOrientation = ScreenOrientation.Portrait,
    Theme = "@style/AppTheme",
    ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public class OtherSectionItemActivity : AppCompatLocaleActivity
    {
        private AdView mAdView;
        /// <summary>
        /// Read from the SECTION_ID extra, or -1 when it is absent, and passed to
        /// QueryByIdWithChildren on each reloading resume.
        /// </summary>
        private int mSectionId;
        /// <summary>
        /// Set on the UI thread when the OnResume query completes. The add action reads its Id, the
        /// name handler writes its Name, and the save writes it back with its entries.
        /// </summary>
        private SectionModel mSectionModel;
        private LinearLayoutManager mLinearLayoutManager;
        private EditText mOtherSectionNameEd;
        private SectionViewModel mViewModel;
        private OtherSectionItemAdapter mAdapter;
        /// <summary>
        /// OnResume compares this against the save and delete request codes to decide whether to
        /// reload.
        /// </summary>
        private int mRequestCode = DEFAULT_REQUEST_CODE;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_other_section_item);
            var baseToolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            baseToolbar.SetNavigationIcon(Resource.Drawable.baseline_arrow_back_24);
            baseToolbar.Title = Resources.GetString(Resource.String.all_coldata);
            mViewModel = new SectionViewModel();
            SetSupportActionBar(baseToolbar);
            ModifyAdView();
            // The adapter is created here, before the first OnResume reads its IsDataChange flag.
            SetupRecyclerView();
            mSectionId = Intent.GetIntExtra(SECTION_ID, -1);
            mOtherSectionNameEd = FindViewById<EditText>(Resource.Id.all_activity_other_section_ed);
        }

        private void ModifyAdView()
        {
            mAdView = FindViewById<AdView>(Resource.Id.all_addview);
            // The same AdView is resumed, paused and destroyed in the lifecycle methods below.
            AdWrapper.CustomBuild(mAdView);
        }

        private void SetupRecyclerView()
        {
            var recyclerView = FindViewById<RecyclerView>(Resource.Id.all_activity_other_section_items_recyclerview);
            mLinearLayoutManager = new LinearLayoutManager(this);
            // Dividers follow the layout manager's orientation, which is vertical by default.
            recyclerView.AddItemDecoration(new DividerItemDecoration(this, mLinearLayoutManager.Orientation));
            recyclerView.SetLayoutManager(mLinearLayoutManager);
            mAdapter = new OtherSectionItemAdapter();
            recyclerView.SetAdapter(mAdapter);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The inflated menu supplies the all_add_new item handled in OnOptionsItemSelected.
            MenuInflater.Inflate(Resource.Menu.all_novel, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    {
                        // With unsaved edits, the toolbar arrow opens the save prompt instead of
                        // leaving. It passes Home as the option id so the result handler can
                        // replay the back action.
                        if (mAdapter.IsDataChange)
                        {
                            Intent intent = new Intent(this, typeof(YesNoCancelDialogActivity));
                            intent.PutExtra(YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_warning_white_24dp);
                            intent.PutExtra(YES_NO_CANCEL_TITLE_ID, Resource.String.all_warning);
                            intent.PutExtra(YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.all_save_description);
                            intent.PutExtra(OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home);
                            StartActivityForResult(intent, OTHER_SECTION_ITEM_ACTIVITY_SAVE_REQUEST_CODE);
                        }
                        else
                        {
                            OnBackPressed();
                        }
                        
                        return true;
                    }
                case Resource.Id.all_add_new:
                    {
                        // The blank entry is tied to the loaded section by its id and appended.
                        // For example, with three entries it lands at index 3, and the list
                        // scrolls there.
                        var emptyEntry = new EntryModel();
                        emptyEntry.SectionId = mSectionModel.Id;
                        mAdapter.IsDataChange = true;
                        mAdapter.mList.Add(emptyEntry);
                        mAdapter.NotifyDataSetChanged();
                        mLinearLayoutManager.ScrollToPosition(mAdapter.mList.Count - 1);
                        return true;
                    }
                default:
                    {
                        return base.OnOptionsItemSelected(item);
                    }
            }
        }

        public override void OnBackPressed()
        {
            // This is the same prompt as the toolbar arrow, also tagged Home, so a save or a
            // discard ends by calling this method again with the flag cleared.
            if (mAdapter.IsDataChange)
            {
                Intent intent = new Intent(this, typeof(YesNoCancelDialogActivity));
                intent.PutExtra(YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_warning_white_24dp);
                intent.PutExtra(YES_NO_CANCEL_TITLE_ID, Resource.String.all_warning);
                intent.PutExtra(YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.all_save_description);
                intent.PutExtra(OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home);
                StartActivityForResult(intent, OTHER_SECTION_ITEM_ACTIVITY_SAVE_REQUEST_CODE);
            }
            else
            {
                // The activity actually closes only when there are no pending edits.
                base.OnBackPressed();
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent intentIn)
        {
            base.OnActivityResult(requestCode, resultCode, intentIn);
            // Stored before branching because OnResume runs right after this callback and must
            // know which request returned.
            mRequestCode = requestCode;
            if (requestCode == OTHER_SECTION_ITEM_ACTIVITY_SAVE_REQUEST_CODE)
            {
                // The prompt echoes back the option id. It is -1 when no intent comes back, and
                // then no follow-up action runs after the save.
                var optionId = intentIn?.GetIntExtra(OPTION_ITEM_SELECTED_ID, -1) ?? -1;
                if (resultCode == Result.Ok)
                {
                    // An empty name blocks the save. The error shows on the field, and the screen
                    // stays open with its edits.
                    if (TextUtils.IsEmpty(mOtherSectionNameEd.Text))
                    {
                        mOtherSectionNameEd.Error = Resources.GetString(Resource.String.all_section_general_info_name_warning);
                        return;
                    }

                    // Lower-cased names equal to any of four built-in section titles are rejected.
                    // For example, the all_education title typed in upper case still matches.
                    if (string.Compare(mOtherSectionNameEd.Text.ToLower(), Resources.GetString(Resource.String.all_coldata).ToLower()) == 0
                        || string.Compare(mOtherSectionNameEd.Text.ToLower(), Resources.GetString(Resource.String.all_experiences).ToLower()) == 0
                        || string.Compare(mOtherSectionNameEd.Text.ToLower(), Resources.GetString(Resource.String.all_education).ToLower()) == 0
                        || string.Compare(mOtherSectionNameEd.Text.ToLower(), Resources.GetString(Resource.String.all_references).ToLower()) == 0)
                    {
                        mOtherSectionNameEd.Error = Resources.GetString(Resource.String.all_section_name_warning_2);
                        return;
                    }

                    // A dialog stays up while the save runs off the UI thread.
                    var dialog = DialogService.CreateAlertDialog(this);
                    dialog.Show();
                    // Deletes run before the insert-or-replace so removed entries are gone before
                    // the section and its children are written back. IsDataChange is cleared only
                    // after both calls, on the worker thread; a faulted save stays on the screen.
                    Task.Run(() =>
                    {
                        mViewModel.DeleteEntries(mAdapter.mDeleteList);
                        // The adapter's current list replaces the stored one, so the recursive
                        // write stores the added and edited entries.
                        mSectionModel.EntryList = mAdapter.mList;
                        mViewModel.InsertOrReplaceWithChildren(mSectionModel, recursive: true);
                        mAdapter.IsDataChange = false;
                    }).ContinueWith(t =>
                    {
                        // The dialog is dismissed on the UI thread either way. Only a successful
                        // save replays the option, and the back action then closes because the
                        // flag is false.
                        RunOnUiThread(() =>
                        {
                            if (!t.IsFaulted)
                            {
                                OnOptionsItemSelectedEx(optionId);
                            }
                            dialog.Dismiss();
                        });
                    });
                }
                else if (resultCode == Result.FirstUser)
                {
                    // FirstUser is the discard answer: edits are dropped and the option is
                    // replayed. Any other result leaves the screen and its edits as they were.
                    mAdapter.IsDataChange = false;
                    OnOptionsItemSelectedEx(optionId);
                }
            }

            if (requestCode == OTHER_SECTION_ITEM_ACTIVITY_DELETE_REQUEST_CODE
                && resultCode == Result.Ok)
            {
                // The confirmation returns the row's position. The entry moves from mList to
                // mDeleteList, so it leaves storage only when the next save runs DeleteEntries.
                var position = intentIn.GetIntExtra(OTHER_SECTION_ITEM_DELETE_POSITION, -1);
                mAdapter.mDeleteList.Add(mAdapter.mList[position]);
                mAdapter.mList.RemoveAt(position);
                mAdapter.IsDataChange = true;
                mAdapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Replays the action that opened the save prompt. Only Home is handled, so any other id
        /// does nothing.
        /// </summary>
        private void OnOptionsItemSelectedEx(int optionId)
        {
            if (optionId == Android.Resource.Id.Home)
            {
                OnBackPressed();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            mAdView.Resume();

            // The reload runs only on a normal resume without unsaved edits, not on the one right
            // after the save prompt or delete confirmation returns. Reloading then would replace
            // mList with the stored entries and drop pending changes.
            if (!mAdapter.IsDataChange && mRequestCode != OTHER_SECTION_ITEM_ACTIVITY_SAVE_REQUEST_CODE
                && mRequestCode != OTHER_SECTION_ITEM_ACTIVITY_DELETE_REQUEST_CODE)
            {
                SetFlagKeepScreenToApp(this, GetFlagKeepScreen(this));

                var dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();

                Task.Run(() =>
                {
                    return mViewModel.QueryByIdWithChildren(mSectionId);
                }).ContinueWith(section =>
                {
                    RunOnUiThread(() =>
                    {
                        mSectionModel = section.Result;

                        // The handler is removed while the loaded name is set, so filling the field
                        // does not mark the data as changed, and attached once again afterwards.
                        mOtherSectionNameEd.AfterTextChanged -= OtherSectionNameEd_AfterTextChanged;
                        mOtherSectionNameEd.Text = mSectionModel.Name;
                        mOtherSectionNameEd.AfterTextChanged += OtherSectionNameEd_AfterTextChanged;
                        // An empty or null loaded entry list leaves the adapter's current list in
                        // place, and mDeleteList is cleared only when the list is replaced.
                        if (mSectionModel.EntryList != null &&
                            mSectionModel.EntryList.Count > 0)
                        {
                            mAdapter.mDeleteList.Clear();
                            mAdapter.mList = mSectionModel.EntryList;
                            mAdapter.NotifyDataSetChanged();
                        }

                        dialog.Dismiss();
                    });
                });

                
            }
        }

        /// <summary>
        /// Any edit to the name after loading copies it into the section and marks the screen as
        /// having unsaved changes.
        /// </summary>
        private void OtherSectionNameEd_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            mSectionModel.Name = mOtherSectionNameEd.Text;
            mAdapter.IsDataChange = true;
        }

        protected override void OnPause()
        {
            base.OnPause();
            mAdView.Pause();
            // The reset means a resume that follows anything other than the save or delete result
            // reloads normally. When one of those activities returns, OnActivityResult sets the
            // code again before OnResume.
            mRequestCode = DEFAULT_REQUEST_CODE;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The ad view is released together with the activity.
            mAdView.Destroy();
        }
    }
}
