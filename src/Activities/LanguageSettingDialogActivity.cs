/*
 * Shows a dialog-styled list of eight languages, each a flag drawable with a name string, and
 * returns the flag resource id of the tapped row as an Ok result before finishing. The row order
 * in models is the order shown, so a click position indexes straight into it.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Widget;

using docxresumecreator.Adapters;
using docxresumecreator.Constants;
using docxresumecreator.Models;

namespace docxresumecreator.Activities
{
    [Activity(Theme = "@android:style/Theme.Holo.Light.Dialog",
   ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden)]
    public class LanguageSettingDialogActivity : LocaleListActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The title is set before base.OnCreate builds the window.
            SetTitle(Resource.String.select_language);
            base.OnCreate(savedInstanceState);
            // Taps outside the dialog do not close it, so it closes only through a selection or
            // another way out such as the back key.
            SetFinishOnTouchOutside(false);

            var text = FindViewById<TextView>(Android.Resource.Id.Title);

            // The platform title view may not be found; padding and the warning icon are only
            // applied when it is.
            if (text != null)
            {
                text.SetPadding(30, 0, 0, 0);
                text.CompoundDrawablePadding = 30;
                text.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.warning, 0, 0, 0);
            }

            var models = new List<LanguageModel>();

            models.Add(new LanguageModel(Resource.Drawable.english, Resource.String.english));
            models.Add(new LanguageModel(Resource.Drawable.vietnamese, Resource.String.vietnamese));
            models.Add(new LanguageModel(Resource.Drawable.spanish, Resource.String.spanish));
            models.Add(new LanguageModel(Resource.Drawable.hindi, Resource.String.hindi));
            models.Add(new LanguageModel(Resource.Drawable.japanese, Resource.String.japanese));
            models.Add(new LanguageModel(Resource.Drawable.korean, Resource.String.korean));
            models.Add(new LanguageModel(Resource.Drawable.french, Resource.String.french));
            models.Add(new LanguageModel(Resource.Drawable.russian, Resource.String.russian));

            var adapter = new LanguageSettingAdapter(this, models);
            ListAdapter = adapter;

            ListView.ItemClick += (sender, e) =>
            {
                // The result identifies the language by its flag drawable id, not by a locale
                // code; the caller receives it in LANGUAGE_FLAG_RESOUCE_ID.
                LanguageModel model = models[e.Position];
                Intent returnIntent = new Intent();
                returnIntent.PutExtra(Constant.LANGUAGE_FLAG_RESOUCE_ID, model.GetFlagResourceId());
                SetResult(Result.Ok, returnIntent);
                Finish();
            };
        }
    }
}
