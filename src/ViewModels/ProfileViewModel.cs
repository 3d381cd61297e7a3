using System.Collections.Generic;
using System.Linq;
using docxresumecreator.Persistent;
using docxresumecreator.Persistent.Entities;

namespace docxresumecreator.ViewModels
{
    public class ProfileViewModel
    {
        public List<ProfileModel> QueryAllProfiles()
        {
            return DatabaseRepository.GetItems<ProfileModel>().ToList();
        }

        /// <summary>
        /// The Profile row only; throws when no profile has that id.
        /// </summary>
        public ProfileModel QueryById(int id)
        {
            return DatabaseRepository.Get<ProfileModel>(p => p.Id == id);
        }

        public ProfileModel GetWithChildren(int id, bool recursive)
        {
            return DatabaseRepository.GetWithChildren<ProfileModel>(id, recursive);
        }

        public int Insert(ProfileModel profile)
        {
            return DatabaseRepository.Insert(profile);
        }

        /// <summary>
        /// Inserts the profile and its children as new rows, even when they carry the ids of
        /// existing rows (as a clone does).
        /// </summary>
        public void InsertWithChildren(ProfileModel profile, bool recursive)
        {
            DatabaseRepository.InsertWithChildren(profile, recursive);
        }

        public int InsertOrReplace(ProfileModel profile)
        {
            return DatabaseRepository.InsertOrReplace(profile);
        }

        /// <summary>
        /// With recursive, the children are loaded first so that the cascade removes them too.
        /// </summary>
        public void DeleteById(int id, bool recursive)
        {
            foreach (var profile in DatabaseRepository.GetAllWithChildren<ProfileModel>(p => p.Id == id, recursive))
            {
                DatabaseRepository.Delete(profile, recursive);
            }
        }
    }
}
