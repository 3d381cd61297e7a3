using System.Collections.Generic;
using System.Linq;
using docxresumecreator.Persistent;
using docxresumecreator.Persistent.Entities;

namespace docxresumecreator.ViewModels
{
    public class ReferenceViewModel
    {
        public List<ReferenceModel> QueryReferenceByForeignId(int profileId)
        {
            return DatabaseRepository.GetAllWithChildren<ReferenceModel>(m => m.ProfileId == profileId).ToList();
        }

        /// <summary>
        /// Rows never saved (no Id) are skipped.
        /// </summary>
        public void Deletes(List<ReferenceModel> items)
        {
            foreach (var item in items.Where(i => i.Id.HasValue))
            {
                DatabaseRepository.Delete(item);
            }
        }

        /// <summary>
        /// Rows without an Id are inserted as new ones.
        /// </summary>
        public void InsertOrReplaces(List<ReferenceModel> items)
        {
            foreach (var item in items)
            {
                DatabaseRepository.InsertOrReplace(item);
            }
        }
    }
}
