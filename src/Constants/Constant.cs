/*
 * Holds the shared keys and codes the app passes between screens: string names used as intent
 * extras or stored-setting keys, integer request codes for StartActivityForResult, file
 * extensions, date formats and language codes. Every member is a public static field, so callers
 * read it as Constant.NAME without creating an instance. The integer request codes from 1 to 56
 * each appear exactly once, so a result handler can tell which launched screen answered from the
 * code alone. The value -100 is kept apart as the default request and result code. ResumeAdapter
 * uses several of these: the clone, rename, delete and install request codes and the extras that
 * go with them.
 */
namespace docxresumecreator.Constants
{
    public class Constant
    {
        /// <summary>
        /// Empty constructor; nothing needs an instance, since every member is static.
        /// </summary>
        public Constant()
        {
        }

        /// <summary>
        /// Unlike most keys in this class, these two hold short values that differ from their field
        /// names, so code reading saved data must go through these fields, never retyped literals.
        /// </summary>
        public static string SHARED_PREFERENCE = "123";
        public static string SPLASH_ACTIVITY_ALREADY_STARTED = "1234";
        /// <summary>
        /// Most string keys here equal their own field name, so a key found in an intent bundle or
        /// stored settings leads straight back to its field.
        /// </summary>
        public static string FLAG_KEEP_SCREEN = "FLAG_KEEP_SCREEN";
        public static string ALREADY_RATED = "ALREADY_RATED";
        public static string USAGE_COUNT = "USAGE_COUNT";
        public static string REMIND_ME_LATER = "REMIND_ME_LATER";
        public static string NO_THANKS = "NO_THANKS";
        public static string REWARD_AD_COUNT = "REWARD_AD_COUNT";

        public static string PROFILE_ID = "PROFILE_ID";
        public static string PROFILE_NAME = "PROFILE_NAME";
        public static string JOB_NAME = "JOB_NAME";

        /// <summary>
        /// The yes/no dialog reads these extras; ResumeAdapter fills them with a drawable id and
        /// two string resource ids, so the values carried are resource ints, not text.
        /// </summary>
        public static string YES_NO_ICON_ID = "YES_NO_ICON_ID";
        public static string YES_NO_TITLE_ID = "YES_NO_TITLE_ID";
        public static string YES_NO_DESCRIPTION_ID = "YES_NO_DESCRIPTION_ID";

        public static string ID = "ID";

        /// <summary>
        /// MM in upper case is the month field; in .NET format strings, lower-case mm would give
        /// minutes.
        /// </summary>
        public static string DD_MM_YYYY = "dd/MM/yyyy";

        public static string YES_NO_CANCEL_TITLE_ID = "YES_NO_CANCEL_TITLE_ID";

        public static string YES_NO_CANCEL_ICON_ID = "YES_NO_CANCEL_ICON_ID";

        public static string YES_NO_CANCEL_DESCRIPTION_ID = "YES_NO_CANCEL_DESCRIPTION_ID";

        public static string RESULT_NO = "RESULT_NO";

        public static string OPTION_ITEM_SELECTED_ID = "OPTION_ITEM_SELECTED_ID";

        public static string BROWSE_ARRAY_ID = "BROWSE_ARRAY_ID";

        public static string BROWSE_DIALOG_POSITION = "BROWSE_DIALOG_POSITION";

        /// <summary>
        /// Both defaults sit at -100, outside the 1 to 56 range used by every specific code below,
        /// so an unset value cannot be taken for a real request.
        /// </summary>
        public static int DEFAULT_REQUEST_CODE = -100;
        public static int DEFAULT_RESULT_CODE = -100;

        /// <summary>
        /// These two take 1 and 2, values that no request code below reuses, so they cannot be
        /// confused with a request code.
        /// </summary>
        public static int REMIND_ME_LATER_CODE = 1;

        public static int NO_THANKS_CODE = 2;

        public static int RATING_REQUEST_CODE = 3;

        public static int PROFILE_REQUEST_CODE = 4;

        public static int TEMPLATE_REQUEST_CODE = 5;

        public static int RESUME_REQUEST_CODE = 6;

        public static int PROFILE_ACTIVITY_CREATION_REQUEST_CODE = 7;

        public static int PROFILE_ACTIVITY_DELETE_REQUEST_CODE = 8;

        public static int CONTACT_ACTIVITY_SAVE_REQUEST_CODE = 9;

        public static int CAREER_OBJECTIVES_ACTIVITY_SAVE_REQUEST_CODE = 10;

        public static int CAREER_OBJECTIVES_ACTIVITY_SELECTION_REQUEST_CODE = 11;

        public static int PROJECT_ACTIVITY_DELETE_REQUEST_CODE = 12;

        public static int PROJECT_ACTIVITY_SAVE_REQUEST_CODE = 13;

        /// <summary>
        /// Each section pairs a save code, a delete code and a *_DELETE_POSITION key, but the
        /// numbers are not in order (work experience save is 15, delete is 14), so match codes by
        /// field name, never by arithmetic on the number.
        /// </summary>
        public static string PROJECT_DELETE_POSITION = "PROJECT_DELETE_POSITION";

        public static int WORK_EXP_ACTIVITY_SAVE_REQUEST_CODE = 15;

        public static int WORK_EXP_ACTIVITY_DELETE_REQUEST_CODE = 14;

        public static string WORK_EXP_DELETE_POSITION = "WORK_EXP_DELETE_POSITION";

        public static int EDUCATION_ACTIVITY_SAVE_REQUEST_CODE = 17;

        public static int EDUCATION_ACTIVITY_DELETE_REQUEST_CODE = 16;

        public static string EDUCATION_DELETE_POSITION = "EDUCATION_DELETE_POSITION";

        public static int SKILL_ACTIVITY_SAVE_REQUEST_CODE = 18;

        public static int SKILL_ACTIVITY_DELETE_REQUEST_CODE = 19;

        public static string SKILL_DELETE_POSITION = "SKILL_DELETE_POSITION";

        /// <summary>
        /// Interest save is 23 while delete is 20; codes 20 to 25 are interleaved across interest,
        /// language and achievement, so a new code must be checked against all of them, not only
        /// its neighbours.
        /// </summary>
        public static int INTEREST_ACTIVITY_SAVE_REQUEST_CODE = 23;

        public static int INTEREST_ACTIVITY_DELETE_REQUEST_CODE = 20;

        public static string INTEREST_DELETE_POSITION = "INTEREST_DELETE_POSITION";

        public static int LANGUAGE_ACTIVITY_SAVE_REQUEST_CODE = 24;

        public static int LANGUAGE_ACTIVITY_DELETE_REQUEST_CODE = 22;

        public static string LANGUAGE_DELETE_POSITION = "LANGUAGE_DELETE_POSITION";

        public static int ACHIEVEMENT_ACTIVITY_SAVE_REQUEST_CODE = 25;

        public static int ACHIEVEMENT_ACTIVITY_DELETE_REQUEST_CODE = 21;

        public static string ACHIEVEMENT_DELETE_POSITION = "ACHIEVEMENT_DELETE_POSITION";

        public static int OTHER_SECTION_ACTIVITY_SAVE_REQUEST_CODE = 27;

        public static int OTHER_SECTION_ACTIVITY_DELETE_REQUEST_CODE = 26;

        public static string OTHER_SECTION_DELETE_POSITION = "OTHER_SECTION_DELETE_POSITION";

        public static int OTHER_SECTION_ACTIVITY_CREATION_REQUEST_CODE = 28;

        public static string OTHER_SECTION_NAME = "OTHER_SECTION_NAME";

        public static string OTHER_SECTION_ITEM_DELETE_POSITION = "OTHER_SECTION_ITEM_DELETE_POSITION";

        public static int OTHER_SECTION_ITEM_ACTIVITY_DELETE_REQUEST_CODE = 29;

        public static int OTHER_SECTION_ITEM_ACTIVITY_SAVE_REQUEST_CODE = 30;

        public static string SECTION_ID = "SECTION_ID";

        public static string SECTION_OTHER_DELETE_ID = "SECTION_OTHER_DELETE_ID";

        public static string REFERENCE_DELETE_POSITION = "REFERENCE_DELETE_POSITION";

        public static int REFERENCE_ACTIVITY_DELETE_REQUEST_CODE = 31;

        public static int REFERENCE_ACTIVITY_SAVE_REQUEST_CODE = 32;

        public static int DECLARATION_ACTIVITY_SELECTION_REQUEST_CODE = 33;

        public static int DECLARATION_ACTIVITY_SAVE_REQUEST_CODE = 34;

        public static int PHOTO_SIGNATURE_GALLERY_ACTIVITY_SELECTION_REQUEST_CODE = 35;

        public static int PHOTO_SIGNATURE_CAMERA_ACTIVITY_SELECTION_REQUEST_CODE = 36;

        public static int CAMERA_PERMISSION_ACTIVITY_REQUEST_CODE = 37;

        public static int SIGN_SIGNATURE_ACTIVITY_DIALOG_REQUEST_CODE = 38;

        public static int PHOTO_SIGNATURE_ACTIVITY_SAVE_REQUEST_CODE = 39;

        public static int COVER_LETTER_ACTIVITY_SELECTION_REQUEST_CODE = 40;

        public static int COVER_LETTER_ACTIVITY_SAVE_REQUEST_CODE = 41;

        public static string COVER_LETTER = "cover letter";

        /// <summary>
        /// Extensions keep their leading dot, so they append straight onto a base name: "cv" + DOCX
        /// gives "cv.docx".
        /// </summary>
        public static string PDF_EXTENSION = ".pdf";

        public static string DOCX = ".docx";

        /// <summary>
        /// Wildcard form of the .docx extension, suited to file-search patterns rather than to
        /// building a name.
        /// </summary>
        public static string DOCX_EX = "*.docx";

        public static string TEMPLATE_PDF_NAME = "TEMPLATE_PDF_NAME";

        public static string TEMPLATE_CUSTOM = "TEMPLATE_CUSTOM";

        public static string IS_SCENARIO = "IS_SCENARIO";

        public static string RESUME_NAME = "RESUME_NAME";

        public static int RESUME_ACTIVITY_CREATION_DIALOG_REQUEST_CODE = 42;

        public static string IS_GENERATE_COVE_LETTER = "IS_GENERATE_COVE_LETTER";

        public static string TEMPLATE_NAME = "TEMPLATE_NAME";

        public static string COVER_LETTER_NAME = "COVER_LETTER_NAME";

        public static int EXTERNAL_STORAGE_PERMISSION_ACTIVITY_REQUEST_CODE = 43;

        public static int RESUME_ACTIVITY_DELETE_REQUEST_CODE = 44;

        public static string RESUME_NAME_DELETE = "RESUME_NAME_DELETE";

        /// <summary>
        /// ResumeAdapter formats each resume's created date with this pattern; in .NET format
        /// strings hh is the hour on a 12-hour clock.
        /// </summary>
        public static string DD_MM_YYYY_HH_MM = "dd/MM/yyyy hh:mm";

        /// <summary>
        /// ResumeAdapter joins a file size with SPACE and KB, so a size of 120 shows as "120 kb".
        /// </summary>
        public static string SPACE = " ";

        public static string KB = "kb";

        /// <summary>
        /// Authority ResumeAdapter passes to FileProvider.GetUriForFile; it must equal the
        /// authority of the FileProvider the app declares, or no content URI can be built.
        /// </summary>
        public static string URI_PROVIDER = "com.garmedor.docxresumecreator.Provider";

        public static string CLONE_FILE_NAME = "CLONE_FILE_NAME";

        public static int RESUME_ACTIVITY_CLONE_DIALOG_REQUEST_CODE = 45;

        public static string RENAME_FILE_NAME = "RENAME_FILE_NAME";

        public static int RESUME_ACTIVITY_RENAME_DIALOG_REQUEST_CODE = 46;

        /// <summary>
        /// The separator carries a space on each side, so joining "A" and "B" gives "A - B".
        /// </summary>
        public static string HYPHEN = " - ";

        public static string CLONE_RESUME_NAME = "CLONE_RESUME_NAME";

        public static string NEW_CLONE_RESUME_NAME = "NEW_CLONE_RESUME_NAME";

        public static string OLD_RENAME_RESUME_NAME = "OLD_RENAME_RESUME_NAME";

        public static string NEW_RENAME_RESUME_NAME = "NEW_RENAME_RESUME_NAME";

        /// <summary>
        /// ResumeAdapter checks for this package with the package manager before opening a resume;
        /// when it is absent, the adapter shows an install prompt under request code 47 instead.
        /// </summary>
        public static string MS_WORD_PACKAGE_NAME = "com.microsoft.office.word";

        public static int RESUME_ACTIVITY_INSTALL_MICROSOFT_WORD_REQUEST_CODE = 47;

        public static string RENAME_PROFILE_NAME = "RENAME_PROFILE_NAME";

        public static string RENAME_JOB_NAME = "RENAME_JOB_NAME";

        public static string CLONE_PROFILE_NAME = "CLONE_PROFILE_NAME";

        public static string CLONE_JOB_NAME = "CLONE_JOB_NAME";

        public static string RENAME_POSITION = "RENAME_POSITION";

        public static string CLONE_POSITION = "CLONE_POSITION";

        public static int PROFILE_ACTIVITY_RENAME_REQUEST_CODE = 48;

        public static int PROFILE_ACTIVITY_CLONE_REQUEST_CODE = 49;

        public static string IS_IMPORT_PROFILE = "IS_IMPORT_PROFILE";

        public static string IS_EXPORT_PROFILE = "IS_EXPORT_PROFILE";

        public static int GOOGLE_DRIVE_IMPORT_SEND_INTENT_REQUEST_CODE = 50;

        public static string JON_EXTENSION = ".json";

        public static int GOOGLE_DRIVE_EXPORT_SEND_INTENT_REQUEST_CODE = 51;

        public static int GOOGLE_DRIVE_RECONNECTION_REQUEST_CODE = 52;

        public static string SORT_NAME = "SORT_NAME";

        public static string SET_BACKGOUND_TINT_TO_YES = "SET_BACKGOUND_TINT_TO_YES";

        public static string EVEN_ODD = "EVEN_ODD";

        public static string RESUME_LOCATION = "Docx Resume Creator";

        public static string LANGUAGE_KEY = "LANGUAGE_KEY";

        /// <summary>
        /// Language values are two-letter ISO 639-1 codes, the form Android locales use.
        /// </summary>
        public static string VIETNAMESE = "vi";

        public static string ENGLISH = "en";

        public static string SPAINISH = "es";

        public static string HINDI = "hi";

        public static string JAPANESE = "ja";

        public static string KOREAN = "ko";

        public static string FRENCH = "fr";

        public static string RUSSIAN = "ru";

        public static string LANGUAGE_FLAG_RESOUCE_ID = "LANGUAGE_FLAG_RESOUCE_ID";

        public static int SETTING_ACTIVITY_REQUEST_CODE = 53;

        public static int LANGUAGE_SETTING_DIALOG_REQUEST_CODE = 54;

        public static int COVER_LETTER_ACTIVITY_SAVE_CREATE_RESUMME_REQUEST_CODE = 55;

        /// <summary>
        /// This is the highest request code in use, so a new request code would take 57 to keep
        /// every code unique.
        /// </summary>
        public static int CROP_IMAGE_REQUEST_CODE = 56;
    }
}
