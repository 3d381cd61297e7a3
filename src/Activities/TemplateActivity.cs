/*
 * Shows the list of résumé templates and turns the chosen one into .docx files on storage.
 * OnCreate reads the profile id, a scenario flag and a JSON list of section settings from the
 * starting intent, and OnResume loads the templates in the background into the adapter. When the
 * creation dialog returns Ok, OnActivityResult fills the template asset with the profile's data,
 * writes the résumé and, if asked, a cover letter, then opens the résumé list. mRequestCode links
 * the two callbacks: OnActivityResult sets it, the OnResume that follows reads it to skip the
 * reload, and OnPause resets it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;

using Newtonsoft.Json;

using Java.IO;

using docxresumecreator.adapters;
using docxresumecreator.Constants;
using docxresumecreator.Models;
using docxresumecreator.Utilities;
using docxresumecreator.Enums;
using docxresumecreator.ViewModels;
using docxresumecreator.Services;

namespace docxresumecreator.Activities
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class TemplateActivity : AppCompatLocaleActivity
    {
        private AdView mAdView;

        private TemplateAdapter mAdapter;

        private int mProfileId;
        private bool mIsScenario;

        /// <summary>
        /// Section settings decoded from the TEMPLATE_CUSTOM extra; it stays null when the extra is
        /// absent, and generation iterates it, so a missing list ends the generation task as
        /// faulted and takes the toast path.
        /// </summary>
        private List<SectionDisplayModel> mTemplateCustom;

        private string mTemplateName;
        private string mCoverLetterName;

        /// <summary>
        /// Request code of the latest activity result; OnPause sets it back to the default, so only
        /// the resume that directly follows a result sees it.
        /// </summary>
        private int mRequestCode = Constant.DEFAULT_REQUEST_CODE;

        private TemplateViewModel mViewModel;
        private ProfileViewModel mProfileViewModel;

        private DocxGenerationService mDocxGenerationService;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_template_common);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back);
            toolbar.Title = Resources.GetString(Resource.String.common);

            mViewModel = new TemplateViewModel();
            mProfileViewModel = new ProfileViewModel();
            mDocxGenerationService = new DocxGenerationService();

            SetSupportActionBar(toolbar);

            ModifyAdView();

            // The extra holds a JSON array of SectionDisplayModel; null means none was passed.
            var templateCustom = Intent.GetStringExtra(Constant.TEMPLATE_CUSTOM);

            if (templateCustom != null)
            {
                mTemplateCustom = JsonConvert.DeserializeObject<List<SectionDisplayModel>>(templateCustom);
            }

            // Defaults to -1 when the extra is missing; the value is used later to load the
            // profile during generation.
            mProfileId = Intent.GetIntExtra(Constant.PROFILE_ID, -1);

            mIsScenario = Intent.GetBooleanExtra(Constant.IS_SCENARIO, false);
            
            SetupRecyclerView();
        }

        private void ModifyAdView()
        {
            mAdView = FindViewById<AdView>(Resource.Id.adview);
            AdWrapper.CustomBuild(mAdView);
        }

        private void SetupRecyclerView()
        {
            var recyclerView = FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.my_recycler_view_template);

            var linearLayoutManager = new LinearLayoutManager(this);
            recyclerView.AddItemDecoration(new DividerItemDecoration(this, linearLayoutManager.Orientation));

            recyclerView.SetLayoutManager(linearLayoutManager);

            // The scenario flag is read once, when the adapter is created, so OnCreate must set
            // mIsScenario before calling this method.
            mAdapter = new TemplateAdapter(mIsScenario);
            recyclerView.SetAdapter(mAdapter);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    {
                        // An empty intent with Ok tells the caller this screen closed normally
                        // before OnBackPressed closes it.
                        var intent = new Android.Content.Intent();
                        SetResult(Result.Ok, intent);

                        OnBackPressed();
                        return true;
                    }
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Builds the localized labels the generator needs, keyed by ResumeText, so the words in
        /// the document follow the app's current resources.
        /// </summary>
        private IDictionary<ResumeText, string> GetResumeText()
        {
            var setResumeText = new Dictionary<ResumeText, string>();

            setResumeText.Add(ResumeText.PresentTxt, GetString(Resource.String.present));
            setResumeText.Add(ResumeText.MarriedTxt, GetString(Resource.String.married));
            setResumeText.Add(ResumeText.SingleTxt, GetString(Resource.String.single));
            setResumeText.Add(ResumeText.MarkTxt, GetString(Resource.String.mark));
            setResumeText.Add(ResumeText.TeamSizeTxt, GetString(Resource.String.team_size));

            return setResumeText;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent intentIn)
        {
            base.OnActivityResult(requestCode, resultCode, intentIn);

            // Stored before any check so the OnResume that Android runs right after this callback
            // can skip reloading the template list.
            mRequestCode = requestCode;
            if (requestCode == Constant.RESUME_ACTIVITY_CREATION_DIALOG_REQUEST_CODE && resultCode == Result.Ok)
            {
                mTemplateName = intentIn.GetStringExtra(Constant.TEMPLATE_NAME);
                mCoverLetterName = intentIn.GetStringExtra(Constant.COVER_LETTER_NAME);
                var resumeName = intentIn.GetStringExtra(Constant.RESUME_NAME);
                var isGenerateCoverLetter = intentIn.GetBooleanExtra(Constant.IS_GENERATE_COVE_LETTER, false);

                var dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();

                // The work runs on a pool thread; ContinueWith without a scheduler also runs off
                // the UI thread, hence RunOnUiThread below.
                Task.Run(() =>
                {
                    var toProfileModel = mProfileViewModel.GetWithChildren(mProfileId, true);
                    IDictionary<Enums.SectionTitle, SectionDisplayModel> sectionTitleDict = new Dictionary<Enums.SectionTitle, SectionDisplayModel>();

                    // Keys each section by its title so the generator can look up its settings;
                    // Dictionary.Add throws on a repeated title, which ends the task as faulted.
                    foreach (var section in mTemplateCustom)
                    {
                        sectionTitleDict.Add(section.Title, section);
                    }

                    // Copies the asset into a memory stream that the generator receives as the
                    // document to work on, and that is later rewound and written out.
                    var sources = new MemoryStream();
                    using (var template = Assets.Open(mTemplateName))
                    {
                        template.CopyTo(sources);
                    }

                    mDocxGenerationService.GenerateDocxResume(sources, toProfileModel, sectionTitleDict, GetResumeText(), mTemplateName, this);

                    // Rewinds to the start; CopyTo copies from the current position, so without
                    // this the file could be written short or empty.
                    sources.Seek(0, System.IO.SeekOrigin.Begin);

                    // Use the specified external storage directory
                    var resumeDirectory = Utils.GetResumeDirectory();

                    var destination = resumeDirectory + Java.IO.File.Separator + resumeName;

                    // FileMode.Create replaces any existing file of the same name in the résumé
                    // directory.
                    using (var fileStream = new FileStream(destination, FileMode.Create, FileAccess.Write))
                    {
                        sources.CopyTo(fileStream);
                    }

                    // The cover letter reuses the profile loaded above and is built from a
                    // separate template asset named by the dialog result.
                    if (isGenerateCoverLetter)
                    {
                        var coverLetter = new MemoryStream();
                        using (var coverLetterTemplate = Assets.Open(mCoverLetterName))
                        {
                            coverLetterTemplate.CopyTo(coverLetter);
                        }

                        mDocxGenerationService.GenerateCoverLetter(coverLetter, toProfileModel.ContactInfo, toProfileModel.CoverLetter);

                        // Rewound for the same reason as the résumé stream.
                        coverLetter.Seek(0, System.IO.SeekOrigin.Begin);

                        // Example: a résumé name of cv.docx gives cv, then the hyphen constant,
                        // the localized cover-letter text and the DOCX constant, in the same
                        // directory as the résumé.
                        var coverLetterDestination = resumeDirectory + Java.IO.File.Separator +
                            System.IO.Path.GetFileNameWithoutExtension(resumeName) +
                            Constant.HYPHEN + Resources.GetString(Resource.String.cover_letter_txt) + Constant.DOCX;

                        using (var fileStreamCoverLetter = new FileStream(coverLetterDestination, FileMode.Create, FileAccess.Write))
                        {
                            coverLetter.CopyTo(fileStreamCoverLetter);
                        }
                    }
                }).ContinueWith(result =>
                {
                    // A failure anywhere in generation is logged and shown in a toast; the résumé
                    // list still opens, with whatever was written, and the progress dialog is still
                    // dismissed, so the user is never left on a blocked screen.
                    RunOnUiThread(() =>
                    {
                        if (result.IsFaulted)
                        {
                            Android.Util.Log.Info("Error.", "Exception.Message = {0}", result.Exception.Message);
                            Toast.MakeText(this, Resource.String.resume_generation_failed_text, ToastLength.Short).Show();
                        }

                        StartActivity(new Android.Content.Intent(this, typeof(ResumeActivity)));
                        dialog.Dismiss();
                    });
                });
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The ad view follows the activity lifecycle: resumed here, paused in OnPause,
            // destroyed in OnDestroy.
            mAdView.Resume();

            // Re-applies the saved keep-screen-on setting every time the screen comes back.
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));

            // Skipped on the resume that follows a creation-dialog result, since that path leaves
            // this screen for the résumé list.
            if (mRequestCode != Constant.RESUME_ACTIVITY_CREATION_DIALOG_REQUEST_CODE)
            {
                var dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();

                Task.Run(() =>
                {
                    return mViewModel.QueryAllTemplates(this);
                }).ContinueWith(list =>
                {
                    RunOnUiThread(() =>
                    {
                        // The list is replaced and redrawn on the UI thread, where adapter changes
                        // must happen.
                        mAdapter.mList = list.Result;
                        mAdapter.NotifyDataSetChanged();
                        dialog.Dismiss();
                    });
                });
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            mAdView.Pause();

            // Clears the stored code so a later return to this screen loads the templates again.
            mRequestCode = Constant.DEFAULT_REQUEST_CODE;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            mAdView.Destroy();
        }
    }
}
