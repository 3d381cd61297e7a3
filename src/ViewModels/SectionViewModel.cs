using System;
using System.Collections.Generic;
using System.Linq;
using docxresumecreator.Persistent;
using docxresumecreator.Persistent.Entities;

namespace docxresumecreator.ViewModels
{
    public class SectionViewModel
    {
        /// <summary>
        /// The profile's sections of that name, each with its entries.
        /// </summary>
        public List<SectionModel> QuerySections(int profileId, string name)
        {
            return DatabaseRepository.GetAllWithChildren<SectionModel>(s => s.ProfileId == profileId && s.Name == name, true).ToList();
        }

        /// <summary>
        /// The profile's sections whose name (ignoring case) is none of excludedNames.
        /// </summary>
        public List<SectionModel> QueryOtherSections(int profileId, List<string> excludedNames)
        {
            return DatabaseRepository.GetAllWithChildren<SectionModel>(s => s.ProfileId == profileId)
                .Where(s => !excludedNames.Contains(s.Name, StringComparer.OrdinalIgnoreCase))
                .ToList();
        }

        public SectionModel QueryByIdWithChildren(int sectionId)
        {
            return DatabaseRepository.GetWithChildren<SectionModel>(sectionId, true);
        }

        public int Insert(SectionModel section)
        {
            return DatabaseRepository.Insert(section);
        }

        /// <summary>
        /// Saves the section, then its entries pointing at it (new ones get their Ids).
        /// </summary>
        public void InsertOrReplaceWithChildren(SectionModel section, bool recursive)
        {
            DatabaseRepository.InsertOrReplaceWithChildren(section, recursive);
        }

        /// <summary>
        /// Entries never saved (no Id) are skipped.
        /// </summary>
        public void DeleteEntries(List<EntryModel> entries)
        {
            foreach (var entry in entries.Where(e => e.Id.HasValue))
            {
                DatabaseRepository.Delete(entry);
            }
        }

        /// <summary>
        /// With recursive, the entries are loaded first so that the cascade removes them too.
        /// </summary>
        public void DeleteById(int sectionId, bool recursive)
        {
            foreach (var section in DatabaseRepository.GetAllWithChildren<SectionModel>(s => s.Id == sectionId, recursive))
            {
                DatabaseRepository.Delete(section, recursive);
            }
        }
    }
}
