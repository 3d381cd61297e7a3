/*
 * Holds two integer resource ids, one for a flag image and one for a country name, set by the
 * constructor and read or changed through get and set methods.
 */
namespace docxresumecreator.Models
{
    public class LanguageModel
    {
        int mFlagResourceId;
        int mCountryNameResourceId;

        public int GetFlagResourceId()
        {
            return mFlagResourceId;
        }

        public LanguageModel(int flagResourceId, int countryNameResourceId)
        {
            mFlagResourceId = flagResourceId;
            mCountryNameResourceId = countryNameResourceId;
        }

        /// <summary>
        /// The parameter hides the field of the same name, so this. makes the assignment reach the
        /// field.
        /// </summary>
        public void SetFlagResourceId(int mFlagResourceId)
        {
            this.mFlagResourceId = mFlagResourceId;
        }

        public int GetCountryNameResourceId()
        {
            return mCountryNameResourceId;
        }

        public void SetCountryNameResourceId(int mCountryNameResourceId)
        {
            this.mCountryNameResourceId = mCountryNameResourceId;
        }
    }

}
