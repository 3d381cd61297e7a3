using docxresumecreator.Persistent;
using docxresumecreator.Persistent.Entities;

namespace docxresumecreator.ViewModels
{
    public class CoverLetterViewModel
    {
        /// <summary>
        /// A profile without a cover letter yet gets a new, unsaved one for it.
        /// </summary>
        public CoverLetterModel QueryByForeignId(int profileId)
        {
            return DatabaseRepository.Find<CoverLetterModel>(c => c.ProfileId == profileId)
                ?? new CoverLetterModel { ProfileId = profileId };
        }

        public int InsertOrReplace(CoverLetterModel coverLetter)
        {
            return DatabaseRepository.InsertOrReplace(coverLetter);
        }
    }
}
