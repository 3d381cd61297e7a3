// Stand-in for an Android phone: starts the app through the Android stand-in's host and takes the
// device's commands, naming views by their resource id names. Tests use it in-process.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.StandIn;
using Android.Views;
using Android.Widget;

namespace Device
{
    public class Phone : IDisposable
    {
        private readonly string mHome;

        private readonly string mDocuments;

        private Phone(string dataDir, string[] installed)
        {
            mHome = Environment.GetEnvironmentVariable("HOME");
            mDocuments = Environment.GetEnvironmentVariable("XDG_DOCUMENTS_DIR");
            Host.Start(typeof(docxresumecreator.Resource).Assembly, dataDir, installed);
            Screen = Host.Screen();
        }

        /// <summary>The screen printed after the last command.</summary>
        public string Screen { get; private set; }

        /// <summary>Starts the app on a phone whose data lives in dataDir, with other apps installed.</summary>
        public static Phone Start(string dataDir, params string[] installed)
        {
            return new Phone(dataDir, installed);
        }

        /// <summary>Runs one command, waits until the app is idle and returns the screen.</summary>
        public string Run(string command)
        {
            string error = null;
            Host.Post(() => error = Execute(command.Trim()));
            Host.RunUntilIdle();
            Screen = (error == null ? string.Empty : "error: " + error + Environment.NewLine) + Host.Screen();
            return Screen;
        }

        /// <summary>Ends the app and gives back the HOME (and documents folder) it found.</summary>
        public void Dispose()
        {
            Host.Stop();
            Environment.SetEnvironmentVariable("HOME", mHome);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", mDocuments);
        }

        private static string Execute(string command)
        {
            var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var verb = words.Length == 0 ? "show" : words[0];
            var rest = words.Skip(1).ToArray();
            switch (verb)
            {
                case "show":
                    return null;
                case "tap":
                case "check":
                    var absent = Find(rest, false, out var view, out _);
                    if (absent != null)
                    {
                        return verb == "tap" && rest.Length == 1 && SelectDrawerItem(rest[0]) ? null : absent;
                    }
                    if (!view.Enabled)
                    {
                        return "#" + rest[0] + " is disabled";
                    }
                    if (verb == "check" && !(view is CompoundButton))
                    {
                        return view.GetType().Name + " cannot be checked";
                    }
                    view.PerformClick();
                    return null;
                case "type":
                    var missing = Find(rest, true, out var field, out int used);
                    if (missing != null)
                    {
                        return missing;
                    }
                    if (!field.Enabled)
                    {
                        return "#" + rest[0] + " is disabled";
                    }
                    if (!(field is EditText edit))
                    {
                        return field.GetType().Name + " takes no typing";
                    }
                    edit.EnterText(string.Join(" ", rest.Skip(used)));
                    return null;
                case "menu":
                    if (rest.Length != 1)
                    {
                        return "usage: menu ID";
                    }
                    int id = rest[0] == "home" ? Android.Resource.Id.Home : Host.Top?.Resources.GetIdentifier(rest[0], "id", null) ?? 0;
                    return Host.Menu(id) ? null : "no menu item " + rest[0];
                case "back":
                    Host.Back();
                    return null;
                case "recents":
                    Host.Recents();
                    return null;
                case "item":
                    if (rest.Length != 1 || !int.TryParse(rest[0], out int n))
                    {
                        return "usage: item N";
                    }
                    if (Host.Item(n))
                    {
                        return null;
                    }
                    var list = Host.FrontView?.SelfAndDescendants().OfType<ListView>().FirstOrDefault();
                    return list != null && n >= 0 && n < list.ChildCount && list.PerformItemClick(n) ? null : "no item " + n;
                case "button":
                    return rest.Length == 1 && Host.Button(rest[0]) ? null : "no such dialog button";
                case "date":
                    return rest.Length == 1 && DateTime.TryParseExact(rest[0], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
                        ? (Host.Date(date) ? null : "no date picker open") : "usage: date YYYY-MM-DD";
                case "pick":
                    var file = string.Join(" ", rest);
                    return !File.Exists(file) && !Directory.Exists(file) ? "no file " + file : Host.Pick(file) ? null : "nothing is waiting for a file";
                case "draw":
                    var notFound = Find(rest.Take(1).ToArray(), false, out var pad, out _);
                    if (notFound != null)
                    {
                        return notFound;
                    }
                    if (!(pad is Xamarin.Controls.SignaturePadView signature))
                    {
                        return pad.GetType().Name + " takes no drawing";
                    }
                    signature.AddStroke(rest.Skip(1).Select(p => p.Split(','))
                        .Select(p => new PointF(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture))).ToArray());
                    return null;
                default:
                    return "unknown command " + verb;
            }
        }

        /// <summary>Taps an item of a navigation view that can be seen (in an open drawer, if in one).</summary>
        private static bool SelectDrawerItem(string idName)
        {
            var drawers = Host.FrontView?.SelfAndDescendants().OfType<AndroidX.DrawerLayout.Widget.DrawerLayout>().ToList();
            if (drawers == null || drawers.Any(d => !d.IsDrawerOpen(AndroidX.Core.View.GravityCompat.Start)))
            {
                return false;
            }
            var navigation = Host.FrontView.SelfAndDescendants().OfType<Google.Android.Material.Navigation.NavigationView>()
                .FirstOrDefault(n => ((MenuBuilder)n.Menu).FindItem(idName) != null);
            navigation?.SelectItem(idName);
            return navigation != null;
        }

        /// <summary>
        /// The view named by "ID [ROW]" on what is in front (ROW: its n-th occurrence), and the number of
        /// words taken; gives the reason when there is none. With text following, a number is a row only
        /// when more words come after it.
        /// </summary>
        private static string Find(string[] words, bool textFollows, out View view, out int used)
        {
            view = null;
            used = 1;
            if (words.Length == 0)
            {
                return "no view id given";
            }
            int row = 0;
            if (words.Length > (textFollows ? 2 : 1) && int.TryParse(words[1], out row))
            {
                used = 2;
            }
            var views = Host.FrontView?.FindViewsByIdName(words[0]);
            if (views == null || row < 0 || row >= views.Count)
            {
                return "no view #" + words[0] + (views?.Count > 0 ? " in row " + row + " (" + views.Count + " found)" : string.Empty);
            }
            view = views[row];
            return null;
        }
    }
}
