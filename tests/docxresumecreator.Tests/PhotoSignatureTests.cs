/*
 * Tests the photo and signature screen by scripting taps, picks and drawings on a Phone and then
 * reading the stored ProfileModel back from the database. OpenScreen creates a fresh, uniquely
 * named profile for each test and returns the phone already on that screen, and Stored reads that
 * profile back by name. Picture writes a one-colour image that the phone hands over when asked to
 * pick, and AssertPhoto decodes a saved base64 photo to check its size and colour. The photo
 * reaches the database when the leave prompt is answered with Save, while a signature is stored as
 * soon as its dialog saves.
 */
using System;
using System.IO;
using System.Linq;
using Device;
using DocumentFormat.OpenXml.Packaging;
using docxresumecreator.Data;
using docxresumecreator.Persistent;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.Utilities;
using docxresumecreator.ViewModels;
using SkiaSharp;
using Xunit;

namespace docxresumecreator.Tests
{
    /// <summary>
    /// The photo and signature screen on the device: a photo from the gallery or the camera (cropped by
    /// the crop app), a signature drawn in its dialog or removed, saved on leaving, and the résumé made
    /// afterwards.
    /// </summary>
    public class PhotoSignatureTests
    {
        /// <summary>
        /// A new profile made on the profile list, with its photo and signature screen open.
        /// </summary>
        private static Phone OpenScreen(string test, out string name)
        {
            // Six hex characters of a new Guid keep names distinct between tests sharing the
            // database; test "gallery" gives a name such as "gallery 3f9a1c".
            name = test + " " + Guid.NewGuid().ToString("N").Substring(0, 6);
            // TestSetup.Home gets the name with spaces turned into hyphens, so "gallery 3f9a1c"
            // becomes "gallery-3f9a1c".
            var phone = TestSetup.Home(name.Replace(' ', '-'));
            phone.Run("tap profile_btn");
            phone.Run("menu toolbar_add");
            phone.Run("type profile_name " + name);
            phone.Run("type profile_job Painter");
            phone.Run("tap profile_dialog_yes_button");
            // An out parameter cannot be captured by a lambda in C#, so the name is copied to a
            // local first.
            var profileName = name;
            // The profile's position in QueryAllProfiles is used as the row number for the tap on
            // id_layout_profile.
            int row = new ProfileViewModel().QueryAllProfiles().FindIndex(p => p.ProfileName == profileName);
            phone.Run("tap id_layout_profile " + row);
            // Returns only once the section tap has opened PhotoSignatureActivity; the caller owns
            // the phone and disposes it.
            Assert.StartsWith("activity: PhotoSignatureActivity", phone.Run("tap SectionPhotoSignatureId"));
            return phone;
        }

        /// <summary>
        /// Single throws if no profile, or more than one, has this name; the unique suffix from
        /// OpenScreen keeps it at one.
        /// </summary>
        private static ProfileModel Stored(string name) => DatabaseRepository.GetItems<ProfileModel>().Single(p => p.ProfileName == name);

        /// <summary>A picture file of one colour.</summary>
        private static string Picture(string file, SKColor color, SKEncodedImageFormat format)
        {
            // The file is written to TestSetup.DataDir so that a pick command can pass its path to
            // the app; the 64x48 bitmap is erased to one colour and encoded at quality 90.
            var path = Path.Combine(TestSetup.DataDir, file);
            using (var bitmap = new SKBitmap(64, 48))
            using (var stream = File.Create(path))
            {
                bitmap.Erase(color);
                bitmap.Encode(stream, format, 90);
            }
            return path;
        }

        /// <summary>
        /// Convert.FromBase64String throws on text that is not valid base64, so a malformed stored
        /// image fails the test here.
        /// </summary>
        private static SKBitmap Decode(string base64) => SKBitmap.Decode(Convert.FromBase64String(base64));

        /// <summary>Leaves the screen with Back and answers Save in the prompt.</summary>
        private static void SaveAndLeave(Phone phone)
        {
            // Back must first bring up the save prompt, recognised by button_yes, and Save must
            // then return to ProfileDetailActivity.
            Assert.Contains("Button #button_yes", phone.Run("back"));
            Assert.StartsWith("activity: ProfileDetailActivity", phone.Run("tap button_yes"));
        }

        private static void AssertPhoto(string base64, SKColor color)
        {
            using (var photo = Decode(base64))
            {
                // The 64x48 source picture must come back as a 180x180 photo.
                Assert.Equal(180, photo.Width);
                Assert.Equal(180, photo.Height);
                var middle = photo.GetPixel(90, 90);
                // JPEG is lossy, so each channel of the centre pixel (90,90) only has to lie
                // within 7 of the picked colour; for red 255, a value of 248 passes and 247 fails.
                Assert.True(Math.Abs(middle.Red - color.Red) < 8 && Math.Abs(middle.Green - color.Green) < 8 && Math.Abs(middle.Blue - color.Blue) < 8);
            }
        }

        private static void DrawSignature(Phone phone)
        {
            // The pad must open blank; the three points form one stroke, and saving must show the
            // signature as a bitmap on the screen.
            Assert.Contains("SignaturePadView #signatureView blank", phone.Run("tap photo_signature_add_signature_button"));
            phone.Run("draw signatureView 10,10 50,40 90,15");
            Assert.Contains("ImageView #svg_image_view image=bitmap", phone.Run("tap saveButton"));
        }

        [Fact]
        public void GalleryPhotoIsCroppedShownAndSavedOnSave()
        {
            using (var phone = OpenScreen("gallery", out var name))
            {
                var before = Stored(name).ProfileImage;
                phone.Run("tap photo_signature_select_in_gallery_button");
                Assert.Contains("action=android.intent.action.GET_CONTENT type=image/*", phone.Screen);
                var picture = Picture("gallery.jpg", SKColors.Red, SKEncodedImageFormat.Jpeg);
                // The first pick answers the gallery request and leads to a crop request; the
                // second pick answers the crop and shows the 180x180 photo.
                Assert.Contains("action=com.android.camera.action.CROP", phone.Run("pick " + picture));
                Assert.Contains("photo_signature_photo_card_iv image=bitmap 180x180", phone.Run("pick " + picture));
                // Picking and cropping alone leave the stored photo as it was; the Save in
                // SaveAndLeave is what writes it.
                Assert.Equal(before, Stored(name).ProfileImage);
                SaveAndLeave(phone);
                AssertPhoto(Stored(name).ProfileImage, SKColors.Red);
            }
        }

        [Fact]
        public void CameraPhotoAfterPermissionIsCroppedShownAndSaved()
        {
            using (var phone = OpenScreen("camera", out var name))
            {
                // Opening the screen has already asked for the camera permission, and it was
                // granted.
                Assert.Contains("permissions asked: android.permission.CAMERA Granted", phone.Screen);
                phone.Run("tap photo_signature_take_from_camera_button");
                // The capture request carries an output content URI for a file whose name starts
                // with JPEG_; the PNG picked next answers it.
                Assert.Contains("action=android.media.action.IMAGE_CAPTURE output=content://com.garmedor.docxresumecreator.Provider/external_files/Pictures/JPEG_", phone.Screen);
                var picture = Picture("camera.png", SKColors.Lime, SKEncodedImageFormat.Png);
                Assert.Contains("action=com.android.camera.action.CROP", phone.Run("pick " + picture));
                Assert.Contains("photo_signature_photo_card_iv image=bitmap 180x180", phone.Run("pick " + picture));
                SaveAndLeave(phone);
                AssertPhoto(Stored(name).ProfileImage, SKColors.Lime);
            }
        }

        [Fact]
        public void CancelledCropLeavesPhotoAndScreenUnchanged()
        {
            using (var phone = OpenScreen("nocrop", out var name))
            {
                var before = Stored(name).ProfileImage;
                phone.Run("tap photo_signature_take_from_camera_button");
                // Only the capture is answered; Back then leaves the crop unanswered, and the
                // image view still shows a 1x1 bitmap.
                phone.Run("pick " + Picture("nocrop.png", SKColors.Blue, SKEncodedImageFormat.Png));
                Assert.Contains("photo_signature_photo_card_iv image=bitmap 1x1", phone.Run("back"));
                // With nothing changed, a second Back goes straight to ProfileDetailActivity
                // without the save prompt, and the stored photo is untouched.
                Assert.StartsWith("activity: ProfileDetailActivity", phone.Run("back"));
                Assert.Equal(before, Stored(name).ProfileImage);
            }
        }

        [Fact]
        public void DrawnSignatureIsSavedAsImageAndEmptyPadSavesNothing()
        {
            using (var phone = OpenScreen("signature", out var name))
            {
                phone.Run("tap photo_signature_add_signature_button");
                // Saving an untouched pad keeps the dialog open and stores nothing; null and an
                // empty string are treated alike in the check.
                Assert.StartsWith("activity: SignatureDialogActivity", phone.Run("tap saveButton"));
                Assert.Equal(string.Empty, Stored(name).SignatureImage ?? string.Empty);
                phone.Run("draw signatureView 10,10 50,40 90,15");
                // A second stroke on the same pad; saving then closes the dialog and hides the
                // add-signature button.
                phone.Run("draw signatureView 20,60 80,60");
                var screen = phone.Run("tap saveButton");
                Assert.StartsWith("activity: PhotoSignatureActivity", screen);
                Assert.Contains("ImageButton #photo_signature_add_signature_button gone", screen);
                // Unlike the photo, the signature is read from the database right after the dialog
                // saves, without going through the leave prompt.
                using (var signature = Decode(Stored(name).SignatureImage))
                {
                    // The strokes span x from 10 to 90 and y from 10 to 60, so the image must be
                    // at least 80 by 50. It must hold opaque pixels with a red of 0 and also fully
                    // transparent pixels.
                    Assert.True(signature.Width >= 80 && signature.Height >= 50);
                    Assert.Contains(signature.Pixels, p => p.Alpha == 255 && p.Red == 0);
                    Assert.Contains(signature.Pixels, p => p.Alpha == 0);
                }
                // Back then leaves directly to ProfileDetailActivity.
                Assert.StartsWith("activity: ProfileDetailActivity", phone.Run("back"));
            }
        }

        [Fact]
        public void RemovedSignatureIsClearedOnSave()
        {
            using (var phone = OpenScreen("unsign", out var name))
            {
                DrawSignature(phone);
                // Closing the card only hides it on the screen; the stored signature stays until
                // Save in the leave prompt sets it to an empty string.
                Assert.Contains("FrameLayout #svg_image_card gone", phone.Run("tap svg_image_close_icon"));
                Assert.NotEmpty(Stored(name).SignatureImage);
                SaveAndLeave(phone);
                Assert.Equal(string.Empty, Stored(name).SignatureImage);
            }
        }

        /// <summary>
        /// The save prompt: Don't save leaves with the stored signature kept; Back closes the prompt
        /// (no result intent) and stays on the screen.
        /// </summary>
        [Theory]
        [InlineData("tap button_no", "activity: ProfileDetailActivity")]
        [InlineData("back", "activity: PhotoSignatureActivity")]
        public void PromptWithoutSaveKeepsStoredSignature(string answer, string screen)
        {
            using (var phone = OpenScreen("nosave", out var name))
            {
                DrawSignature(phone);
                // The signature is stored as soon as the dialog saves; after it is removed on the
                // screen, neither answer to the prompt may change it.
                var signature = Stored(name).SignatureImage;
                phone.Run("tap svg_image_close_icon");
                phone.Run("back");
                Assert.StartsWith(screen, phone.Run(answer));
                // The screen dump must hold no crash line after either answer.
                Assert.DoesNotContain("crash:", phone.Screen);
                Assert.Equal(signature, Stored(name).SignatureImage);
            }
        }

        /// <summary>
        /// A picked photo outlasts leaving the app and coming back; a signature or photo save that
        /// fails on storage stays where it was, with the drawing or the photo.
        /// </summary>
        [Fact]
        public void PhotoOutlastsLeavingTheAppAndFailedSavesStay()
        {
            using (var phone = OpenScreen("Full disk", out var name))
            {
                phone.Run("tap photo_signature_select_in_gallery_button");
                var picture = Picture("kept.jpg", SKColors.Red, SKEncodedImageFormat.Jpeg);
                phone.Run("pick " + picture);
                phone.Run("pick " + picture);
                // Recents leaves the app and comes back; the picked 180x180 photo must still show
                // although nothing has been saved yet.
                Assert.Contains("photo_signature_photo_card_iv image=bitmap 180x180", phone.Run("recents"));

                // After TestSetup.FailOnFullDisk, saving the signature keeps the dialog open with
                // the drawing still on the pad, so Cancel is needed to close it.
                TestSetup.FailOnFullDisk("Profile", "ProfileName");
                phone.Run("tap photo_signature_add_signature_button");
                phone.Run("draw signatureView 10,10 50,40 90,15");
                Assert.StartsWith("activity: SignatureDialogActivity", phone.Run("tap saveButton"));
                Assert.Contains("SignaturePadView #signatureView", phone.Screen);
                Assert.DoesNotContain("blank", phone.Screen);
                phone.Run("tap cancelButton");

                phone.Run("back");
                // Save in the leave prompt does not leave either: the screen stays with its photo,
                // Back brings the prompt up again, and no signature reached the database.
                var stayed = phone.Run("tap button_yes");
                Assert.StartsWith("activity: PhotoSignatureActivity", stayed);
                Assert.Contains("photo_signature_photo_card_iv image=bitmap 180x180", stayed);
                Assert.Contains("Button #button_yes", phone.Run("back"));
                Assert.Equal(string.Empty, Stored(name).SignatureImage ?? string.Empty);
            }
        }

        [Fact]
        public void ResumeMadeAfterwardsCarriesTheNewPhotoAndSignature()
        {
            using (var phone = OpenScreen("resume", out var name))
            {
                phone.Run("tap photo_signature_select_in_gallery_button");
                var picture = Picture("resume.jpg", SKColors.Orange, SKEncodedImageFormat.Jpeg);
                phone.Run("pick " + picture);
                phone.Run("pick " + picture);
                DrawSignature(phone);
                SaveAndLeave(phone);
                phone.Run("tap SectionContactInformationId");
                phone.Run("type FullNameEd Pat Painter");
                phone.Run("type EmailAddressEd pat@example.com");
                phone.Run("type PhoneEd +1-555-0100");
                phone.Run("back");
                phone.Run("tap button_yes");
                phone.Run("back");
                int row = new ProfileViewModel().QueryAllProfiles().FindIndex(p => p.ProfileName == name);
                phone.Run("tap id_create_cv_btn " + row);
                // The template is found by its "Modern green.docx" name line, not by a fixed row;
                // the index of that line among the name lines is the selectBtn row.
                var templates = phone.Run("tap save_and_move").Split('\n').Where(l => l.Contains("#templateName")).ToList();
                phone.Run("tap selectBtn " + templates.FindIndex(l => l.Contains("\"Modern green.docx\"")));
                phone.Run("type activity_resume_creation_name_edit " + name.Replace(' ', '-'));
                Assert.StartsWith("activity: ResumeActivity", phone.Run("tap activity_resume_creation_btn_ok"));
                // The résumé file is named after the hyphenated profile name and lies in
                // Utils.GetResumeDirectory().
                var file = Path.Combine(Utils.GetResumeDirectory(), name.Replace(' ', '-') + ".docx");
                var profile = Stored(name);
                using (var doc = WordprocessingDocument.Open(file, false))
                {
                    // The rId1001 and rId1002 placeholders of this template are mapped through
                    // RelationshipIDs to the image parts that must hold the stored photo and
                    // signature.
                    AssertPart(doc, "rId1001", profile.ProfileImage);
                    AssertPart(doc, "rId1002", profile.SignatureImage);
                }
                AssertPhoto(profile.ProfileImage, SKColors.Orange);
            }
        }

        /// <summary>
        /// Reads the image part that the template's placeholder maps to, then checks that it begins
        /// with the stored image bytes and decodes as a picture; Take lets the part be longer than
        /// the stored image, but not shorter.
        /// </summary>
        private static void AssertPart(WordprocessingDocument doc, string placeholder, string base64)
        {
            using (var stream = doc.MainDocumentPart.GetPartById(RelationshipIDs.GetRelationshipID("Modern green.docx", placeholder)).GetStream())
            {
                var bytes = new MemoryStream();
                stream.CopyTo(bytes);
                // An empty stored image would make the prefix check pass trivially, so it is
                // refused first.
                Assert.NotEmpty(base64);
                var expected = Convert.FromBase64String(base64);
                Assert.Equal(expected, bytes.ToArray().Take(expected.Length));
                Assert.NotNull(SKBitmap.Decode(bytes.ToArray()));
            }
        }
    }
}
