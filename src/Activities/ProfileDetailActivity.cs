/*
 * Shows the hub screen for one resume profile: a toolbar with a back arrow, an ad banner and a
 * column of tappable sections. Each section's click handler opens its own editing activity and
 * passes along the profile id this screen received in its launching intent, so the child screens
 * work on the same profile. The ad view found in OnCreate is resumed, paused and destroyed along
 * with the activity's lifecycle. The toolbar's up arrow is mapped to the back action.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using docxresumecreator.Constants;
using docxresumecreator.Utilities;

namespace docxresumecreator.Activities
{
    /// <summary>
    /// Locked to portrait, and locale and screen-layout changes are declared as handled here, so
    /// Android does not recreate the activity for those changes.
    /// </summary>
    [Activity(Theme = "@style/AppTheme",
        ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.ScreenLayout,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class ProfileDetailActivity : AppCompatLocaleActivity
    {
        /// <summary>
        /// Assigned by ModifyAdView in OnCreate. OnResume, OnPause and OnDestroy all call into it,
        /// so it must exist before the first OnResume, and the activity lifecycle ensures that by
        /// always running OnCreate first.
        /// </summary>
        private AdView mAdView;
        /// <summary>
        /// The profile whose sections are edited. It is -1 when the launching intent carries no
        /// PROFILE_ID extra, and that -1 is then forwarded unchanged to every child screen.
        /// </summary>
        private int mProfileId;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ProfileDetailLayout);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.ToolbarId);
            toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back_white_24dp);
            toolbar.Title = Resources.GetString(Resource.String.profile_detail_activity_title);
            // With the toolbar installed as the action bar, its navigation icon arrives in
            // OnOptionsItemSelected as Android.Resource.Id.Home.
            SetSupportActionBar(toolbar);
            ModifyAdView();

            mProfileId = Intent.GetIntExtra(Constant.PROFILE_ID, -1);

            var sectionContactInformation = FindViewById<RelativeLayout>(Resource.Id.SectionContactInformationId);
            // The handler reads mProfileId when tapped, not when attached, so it sends whatever
            // the field holds at that moment. The remaining thirteen sections follow the same
            // pattern, each with its own target activity.
            sectionContactInformation.Click += (a, b) =>
            {
                var contactInformationActivity = new Intent(this, typeof(ContactInformationActivity));
                contactInformationActivity.PutExtra(Constant.PROFILE_ID, mProfileId);
                StartActivity(contactInformationActivity);
            };

            var sectionCareerObjective = FindViewById<RelativeLayout>(Resource.Id.SectionCareerObjectiveId);
            sectionCareerObjective.Click += (a, b) =>
            {
                var careerObjectivesActivity = new Intent(this, typeof(CareerObjectivesActivity));
                careerObjectivesActivity.PutExtra(Constant.PROFILE_ID, mProfileId);
                StartActivity(careerObjectivesActivity);
            };

            var sectionWorkExperience = FindViewById<RelativeLayout>(Resource.Id.SectionWorkExperienceId);
            sectionWorkExperience.Click += (a, b) =>
            {
                var workExperienceActivity = new Intent(this, typeof(WorkExperienceActivity));
                workExperienceActivity.PutExtra(Constant.PROFILE_ID, mProfileId);
                StartActivity(workExperienceActivity);
            };

            var sectionProject = FindViewById<RelativeLayout>(Resource.Id.SectionProjectId);
            sectionProject.Click += (a, b) =>
            {
                var projectActivity = new Intent(this, typeof(ProjectActivity));
                projectActivity.PutExtra(Constant.PROFILE_ID, mProfileId);
                StartActivity(projectActivity);
            };

            var sectionEducation = FindViewById<RelativeLayout>(Resource.Id.SectionEducationId);
            sectionEducation.Click += (a, b) =>
            {
                var educationActivity = new Intent(this, typeof(EducationActivity));
                educationActivity.PutExtra(Constant.PROFILE_ID, mProfileId);
                StartActivity(educationActivity);
            };

            var sectionSkill = FindViewById<RelativeLayout>(Resource.Id.SectionSkillId);
            sectionSkill.Click += (a, b) =>
            {
                var skillActivity = new Intent(this, typeof(SkillActivity));
                skillActivity.PutExtra(Constant.PROFILE_ID, mProfileId);
                StartActivity(skillActivity);
            };

            var sectionLanguage = FindViewById<RelativeLayout>(Resource.Id.SectionLanguageId);
            sectionLanguage.Click += (a, b) =>
            {
                var languageActivity = new Intent(this, typeof(LanguageActivity));
                languageActivity.PutExtra(Constant.PROFILE_ID, mProfileId);
                StartActivity(languageActivity);
            };

            var sectionInterest = FindViewById<RelativeLayout>(Resource.Id.SectionInterestId);
            sectionInterest.Click += (a, b) =>
            {
                var interestActivity = new Intent(this, typeof(InterestActivity));
                interestActivity.PutExtra(Constant.PROFILE_ID, mProfileId);
                StartActivity(interestActivity);
            };

            var sectionAchievement = FindViewById<RelativeLayout>(Resource.Id.SectionAchievementId);
            sectionAchievement.Click += (a, b) =>
            {
                var achievementActivity = new Intent(this, typeof(AchievementActivity));
                achievementActivity.PutExtra(Constant.PROFILE_ID, mProfileId);
                StartActivity(achievementActivity);
            };

            var sectionOthers = FindViewById<RelativeLayout>(Resource.Id.SectionOtherSectionId);
            sectionOthers.Click += (a, b) =>
            {
                var otherSectionActivity = new Intent(this, typeof(OtherSectionActivity));
                otherSectionActivity.PutExtra(Constant.PROFILE_ID, mProfileId);
                StartActivity(otherSectionActivity);
            };

            var sectionReference = FindViewById<RelativeLayout>(Resource.Id.SectionReferenceId);
            sectionReference.Click += (a, b) =>
            {
                var referenceActivity = new Intent(this, typeof(ReferenceActivity));
                referenceActivity.PutExtra(Constant.PROFILE_ID, mProfileId);
                StartActivity(referenceActivity);
            };

            var sectionDeclaration = FindViewById<RelativeLayout>(Resource.Id.SectionDeclarationId);
            sectionDeclaration.Click += (a, b) =>
            {
                var declarationActivity = new Intent(this, typeof(DeclarationActivity));
                declarationActivity.PutExtra(Constant.PROFILE_ID, mProfileId);
                StartActivity(declarationActivity);
            };

            var sectionPhotoSignature = FindViewById<RelativeLayout>(Resource.Id.SectionPhotoSignatureId);
            sectionPhotoSignature.Click += (a, b) =>
            {
                var photoSignature = new Intent(this, typeof(PhotoSignatureActivity));
                photoSignature.PutExtra(Constant.PROFILE_ID, mProfileId);
                StartActivity(photoSignature);
            };

            var sectionCoverLetter = FindViewById<RelativeLayout>(Resource.Id.SectionCoverLetterId);
            sectionCoverLetter.Click += (a, b) =>
            {
                var coverLetterActivity = new Intent(this, typeof(CoverLetterActivity));
                coverLetterActivity.PutExtra(Constant.PROFILE_ID, mProfileId);
                StartActivity(coverLetterActivity);
            };
        }

        /// <summary>
        /// Looks up the banner and hands it to AdWrapper.CustomBuild. This must run after
        /// SetContentView, because FindViewById searches the inflated layout and returns null
        /// before it exists.
        /// </summary>
        private void ModifyAdView()
        {
            // Find Ad View
            mAdView = FindViewById<AdView>(Resource.Id.AdViewId);
            // Add your customize Build
            AdWrapper.CustomBuild(mAdView);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar's navigation arrow. It is routed through OnBackPressed so it behaves
                // like the system back button, and returning true marks the event as consumed.
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnResume()
        {
            base.OnResume();
            mAdView.Resume();

            // The keep-screen setting is read and applied again on every resume rather than once
            // in OnCreate, so the screen picks up its current value each time it returns to the
            // foreground.
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Pauses the banner while the screen is not in the foreground; OnResume resumes it.
            mAdView.Pause();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Releases the banner as the activity is torn down; nothing uses it afterwards.
            mAdView.Destroy();
        }
    }
}
