using docxresumecreator.Persistent;
using docxresumecreator.Persistent.Entities;

namespace docxresumecreator.ViewModels
{
    public class ContactInformationViewModel
    {
        /// <summary>
        /// A profile without contact information yet gets a new, unsaved one for it.
        /// </summary>
        public ContactInformationModel QueryByForeignId(int profileId)
        {
            return DatabaseRepository.Find<ContactInformationModel>(c => c.ProfileId == profileId)
                ?? new ContactInformationModel { ProfileId = profileId };
        }

        public int InsertOrReplace(ContactInformationModel contact)
        {
            return DatabaseRepository.InsertOrReplace(contact);
        }
    }
}
