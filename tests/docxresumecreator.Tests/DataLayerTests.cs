/*
 * Checks the profile data layer end to end. The bundled sample profiles are read from JSON with
 * ProfileStorageService.LoadFile, stored with InsertWithChildren and read back with
 * GetWithChildren, each step recursive over the relationships. Whole object graphs are compared
 * through their Json.NET serializations. Row identity is checked through the "Type:Id" strings
 * that RowIds builds. Each check is narrowed to the ids of the profile that test inserted itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using docxresumecreator.Persistent;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.Services;
using docxresumecreator.ViewModels;
using Newtonsoft.Json;
using Xunit;

namespace docxresumecreator.Tests
{
    /// <summary>
    /// The sample profiles through ProfileStorageService, the view models and the relationship cascades.
    /// </summary>
    public class DataLayerTests
    {
        /// <summary>
        /// Reads "Assets/Profile sample {code}.json" beside the test binaries and inserts it
        /// recursively. The object returned is the one that was inserted, so callers take its ids
        /// from it, as the tests do with sample.Id.
        /// </summary>
        private static ProfileModel InsertSample(string code)
        {
            var path = Path.Combine(AppContext.BaseDirectory, "Assets", $"Profile sample {code}.json");
            using (var reader = new StreamReader(path))
            {
                var profile = new ProfileStorageService().LoadFile(reader);
                new DatabaseRepositoryViewModel().InsertWithChildren(profile, true);
                return profile;
            }
        }

        /// <summary>
        /// Every row of the profile as "table:id": the profile, its children and the sections' entries.
        /// </summary>
        private static List<string> RowIds(ProfileModel p)
        {
            // ContactInfo and CoverLetter are assumed to be loaded, since a null one would throw
            // at r.GetType(). A row with a null Id prints as "SectionModel:" and one with an
            // unsaved 0 as "SectionModel:0".
            var rows = new List<IEntity> { p, p.ContactInfo, p.CoverLetter };
            rows.AddRange(p.WorkExperiences.Concat<IEntity>(p.ProjectList).Concat(p.EducationList).Concat(p.ReferenceList)
                .Concat(p.SectionList).Concat(p.SectionList.SelectMany(s => s.EntryList)));
            return rows.Select(r => $"{r.GetType().Name}:{r.Id}").ToList();
        }

        [Theory]
        [InlineData("en"), InlineData("vi"), InlineData("es"), InlineData("hi")]
        [InlineData("ja"), InlineData("ko"), InlineData("fr"), InlineData("ru")]
        public void SampleComesBackWithEveryChild(string code)
        {
            var sample = InsertSample(code);
            var stored = new DatabaseRepositoryViewModel().GetWithChildren<ProfileModel>(sample.Id, true);

            // Serializing both graphs compares every field of every child at once, so any child
            // lost or changed on the way through the database changes the JSON.
            Assert.Equal(JsonConvert.SerializeObject(sample), JsonConvert.SerializeObject(stored));
            Assert.Equal(new[] { "Skills", "Languages", "Interests", "Achievements" }, stored.SectionList.Take(4).Select(s => s.Name));
            Assert.All(stored.SectionList, s => Assert.NotEmpty(s.EntryList));
            // The pattern catches ids that are empty or 0. "EntryModel:" and "EntryModel:0" fail
            // the check, while "EntryModel:10" passes, because the colon must be followed by at
            // most one 0 and then the end.
            Assert.All(RowIds(stored), row => Assert.DoesNotMatch(":0?$", row));
        }

        [Fact]
        public void CloneGetsNewRowsForEveryChild()
        {
            var viewModel = new ProfileViewModel();
            var original = InsertSample("en");
            // The ids come from a fresh recursive load, so they list the rows as stored.
            var originalIds = RowIds(viewModel.GetWithChildren(original.Id.Value, true));

            // As ProfileActivity clones: load with children, rename, insert the same object.
            var clone = viewModel.GetWithChildren(original.Id.Value, true);
            clone.ProfileName = "Clone";
            // The clone still carries the original's ids. The asserts below require this insert to
            // give the profile and every child a new row, with the same row count.
            viewModel.InsertWithChildren(clone, true);

            var cloneIds = RowIds(viewModel.GetWithChildren(clone.Id.Value, true));
            Assert.Equal(originalIds.Count, cloneIds.Count);
            Assert.Empty(cloneIds.Intersect(originalIds));
            // The original's rows must be unchanged, in the same order, after the clone went in.
            Assert.Equal(originalIds, RowIds(viewModel.GetWithChildren(original.Id.Value, true)));
        }

        [Fact]
        public void DeleteByIdRecursiveLeavesNoChildRows()
        {
            var viewModel = new ProfileViewModel();
            var profile = InsertSample("fr");
            var id = profile.Id.Value;
            // Section ids are taken before the delete because entries point at their section, not
            // at the profile, and could not be found by ProfileId afterwards.
            var sectionIds = profile.SectionList.Select(s => s.Id).ToList();

            viewModel.DeleteById(id, true);

            Assert.DoesNotContain(viewModel.QueryAllProfiles(), p => p.Id == id);
            Assert.DoesNotContain(DatabaseRepository.GetItems<ContactInformationModel>(), x => x.ProfileId == id);
            Assert.DoesNotContain(DatabaseRepository.GetItems<CoverLetterModel>(), x => x.ProfileId == id);
            Assert.DoesNotContain(DatabaseRepository.GetItems<WorkExperienceModel>(), x => x.ProfileId == id);
            Assert.DoesNotContain(DatabaseRepository.GetItems<ProjectModel>(), x => x.ProfileId == id);
            Assert.DoesNotContain(DatabaseRepository.GetItems<EducationModel>(), x => x.ProfileId == id);
            Assert.DoesNotContain(DatabaseRepository.GetItems<ReferenceModel>(), x => x.ProfileId == id);
            Assert.DoesNotContain(DatabaseRepository.GetItems<SectionModel>(), x => x.ProfileId == id);
            Assert.DoesNotContain(DatabaseRepository.GetItems<EntryModel>(), x => sectionIds.Contains(x.SectionId));
        }

        [Fact]
        public void SaveFileThenLoadFileGivesTheSameProfile()
        {
            var service = new ProfileStorageService();
            var profile = new ProfileViewModel().GetWithChildren(InsertSample("ja").Id.Value, true);

            // ToArray copies the written bytes into a new MemoryStream for reading. It works even
            // if SaveFile closed the writer and, with it, this stream.
            var stream = new MemoryStream();
            service.SaveFile(new StreamWriter(stream), profile);
            var loaded = service.LoadFile(new StreamReader(new MemoryStream(stream.ToArray())));

            Assert.Equal(JsonConvert.SerializeObject(profile), JsonConvert.SerializeObject(loaded));
        }

        [Fact]
        public void UrlKeepsOneSuffixThroughDatabaseAndJson()
        {
            var service = new ProfileStorageService();
            var viewModel = new DatabaseRepositoryViewModel();
            var profile = new ProfileModel { ProfileName = "Url", Url = "dir" };
            // Uuid exists before the insert, so the expected path "dir\" + Uuid + ".json" is known
            // up front.
            var expected = "dir\\" + profile.Uuid + ".json";
            viewModel.InsertWithChildren(profile, true);
            var stored = viewModel.GetWithChildren<ProfileModel>(profile.Id, true);

            var stream = new MemoryStream();
            service.SaveFile(new StreamWriter(stream), stored);
            var loaded = service.LoadFile(new StreamReader(new MemoryStream(stream.ToArray())));
            viewModel.InsertWithChildren(loaded, true);

            // One expected value for the inserted object, the row read back and the JSON copy
            // means the suffix is added once and not again on a later pass.
            Assert.Equal(new[] { expected, expected, expected }, new[] { profile.Url, stored.Url, loaded.Url });
            // Inserting the loaded copy and reading it back must still give a single suffix.
            Assert.Equal(expected, viewModel.GetWithChildren<ProfileModel>(loaded.Id, true).Url);
        }
    }
}
