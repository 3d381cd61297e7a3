/*
 * Shows a dialog-styled list of strings from a string-array resource, whose id the caller passes
 * under BROWSE_ARRAY_ID. When a row is tapped, it returns that row's position to the caller with
 * Result.Ok under BROWSE_DIALOG_POSITION. The caller turns the position back into text by reading
 * the same array, as CareerObjectivesActivity does.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using docxresumecreator.Adapters;
using docxresumecreator.Constants;

namespace docxresumecreator.Activities
{
    [Activity(
        Theme = "@android:style/Theme.Holo.Light.Dialog",
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public class BrowseDialogActivity : LocaleListActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = GetText(Resource.String.Message_Title_Choose_One_Option);
            base.OnCreate(savedInstanceState);
            var text = FindViewById<TextView>(Android.Resource.Id.Title);
            // The icon and padding are applied only when the theme's title view is found;
            // otherwise the title shows without them.
            if (text != null)
            {
                text.SetPadding(30, 0, 0, 0);
                text.CompoundDrawablePadding = 30;
                text.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.unsavedprofile_64,0,0,0);
            }

            var browseArrayId = Intent.GetIntExtra(Constant.BROWSE_ARRAY_ID, -1);
            var array = Resources.GetStringArray(browseArrayId);
            var list = new List<string>(array);
            var adapter = new BrowseAdapter(this, list);
            ListAdapter = adapter;
            ListView.ItemClick += (sender, e) =>
            {
                var resultIntent = new Intent();
                // The position counts rows in the adapter's list, which keeps the resource array's
                // order, so it is a valid index into that array.
                resultIntent.PutExtra(Constant.BROWSE_DIALOG_POSITION, e.Position);
                SetResult(Result.Ok, resultIntent);
                Finish();
            };
        }
    }
}
