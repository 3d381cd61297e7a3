/*
 * Fills Word templates with résumé or cover-letter data, editing the package in place on the
 * caller's stream and finding every target through content-control tags. For a résumé, the
 * localized words and template name go into fields first, and the template's known tagged controls
 * are listed once. Each listed control is then filled with text, removed along with its section
 * icon when the section is hidden, or expanded into one cloned copy of its first inner control per
 * list entry. Profile and signature image parts may then get new bytes from base64 strings. Both
 * paths finish by unwrapping the run, block and row controls and saving, so all filling must
 * happen before that step.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.Enums;
using docxresumecreator.Constants;
using docxresumecreator.Data;
using docxresumecreator.Models;
using DocumentFormat.OpenXml.Office.Word;
using Android.Content;
using Java.IO;

namespace docxresumecreator.Services
{
    /// <summary>
    /// Holds state for one résumé: GenerateDocxResume sets _resumeText and _templateResumeName, and
    /// GenerateResume sets _wordDocument, before any private helper reads them. Two overlapping
    /// résumé calls on one instance would overwrite each other's fields. The cover-letter path
    /// reads none of these fields.
    /// </summary>
    public class DocxGenerationService
    {
        /// <summary>
        /// Root element of the open template's main part, read by ListOutElementsToBeChecked and
        /// RemoveSectionTitle; it refers to a live document only while the package opened in
        /// GenerateResume is inside its using block.
        /// </summary>
        private Document _wordDocument;
        /// <summary>
        /// Localized fixed words keyed by ResumeText: the married and single labels, the team-size
        /// and mark prefixes, and the word shown for an ongoing course. Every key read below must
        /// be present, since the indexer throws KeyNotFoundException on a missing one.
        /// </summary>
        private IDictionary<ResumeText, string> _resumeText;
        /// <summary>
        /// Template name that is passed with a DocxTagConstants id to
        /// RelationshipIDs.GetRelationshipID to get the relationship id of an image in the main
        /// part, used both to replace pictures and to find a hidden section's icon.
        /// </summary>
        private string _templateResumeName;

        /// <summary>
        /// Entry point for résumés; resumeStream must be readable and writable, because the package
        /// is edited and saved back into it. sectionTitleDict must contain every SectionTitle that
        /// a tag present in the template reads, or the indexer throws out of this call.
        /// </summary>
        public void GenerateDocxResume(Stream resumeStream, ProfileModel profile, IDictionary<SectionTitle, SectionDisplayModel> sectionTitleDict, 
            IDictionary<ResumeText, string> resumeText, string templateResumeName, Context context)
        {
            // Required variables to construct the document based on template doc
            _resumeText = resumeText;
            // Both fields must be set before GenerateResume runs, because the helpers it calls
            // read them rather than taking parameters.
            _templateResumeName = templateResumeName;

            // Construct the resume
            GenerateResume(resumeStream, profile, sectionTitleDict, context);
        }

        /// <summary>
        /// Creates the actual document and fills it with data
        /// </summary>
        /// <param name="resumeStream">Template document stream</param>
        /// <param name="profile">Profile containing all the information</param>
        /// <param name="sectionTitleDict">Section titles</param>
        /// <param name="context">Android context</param>
        private void GenerateResume(Stream resumeStream, ProfileModel profile, 
            IDictionary<SectionTitle, SectionDisplayModel> sectionTitleDict, Context context)
        {
            // List of existed section Titles to get the custom sections
            List<string> listOfExistedSections = new List<string>
            {
                context.Resources.GetString(Resource.String.skill_pageTitle),
                context.Resources.GetString(Resource.String.language_pageTitle),
                context.Resources.GetString(Resource.String.interests_pageTitle),
                context.Resources.GetString(Resource.String.achievement_pageTitle)
            };

            // The package is opened for editing directly on the caller's stream; Save at the end
            // writes the changes into that stream and the using block then disposes the package.
            using (WordprocessingDocument wordDocument = WordprocessingDocument.Open(resumeStream, true))
            {
                // Kept in a field so the helpers can search the whole document and reach the main
                // part's relationships without having the package passed to them.
                _wordDocument = wordDocument.MainDocumentPart.Document;

                // Replacing the contents of the control 
                List<SdtElement> sdtElements = ListOutElementsToBeChecked();
                // The controls were collected into a list before this loop, so removing a control
                // or appending cloned entries while it runs does not disturb the iteration, and
                // the clones added by the Fill methods are never visited here.
                foreach (var sdt in sdtElements)
                {
                    // The tag is read straight from the first Tag child; the list builder only
                    // returns controls that have one.
                    string data = (string)sdt.SdtProperties.GetFirstChild<Tag>().Val;
                    // Matching here is exact and case-sensitive, while the list was filtered
                    // ignoring case, so a tag that differs only in case reaches the default branch
                    // and keeps its template text.
                    switch (data)
                    {
                        // Each title tag is written from the sectionTitleDict entry's SectionName,
                        // and for most sections a matching list tag below reads the same entry's
                        // IsVisible flag, so a hidden section loses both its heading and its body.
                        case "ContactInfoTitle":
                            SetTextInsidePlainTextControl(sdt, sectionTitleDict[SectionTitle.ContactInfoTitle].SectionName);
                            break;
                        case "FullName":
                            SetTextInsidePlainTextControl(sdt, profile.ContactInfo.Fullname);
                            break;
                        case "DesirePosition":
                            SetTextInsidePlainTextControl(sdt, profile.DesirePosition);
                            break;
                        case "PhoneNumber":
                            SetTextInsidePlainTextControl(sdt, profile.ContactInfo.Phone);
                            break;
                        case "EmailAddress":
                            SetTextInsidePlainTextControl(sdt, profile.ContactInfo.Email);
                            break;
                        case "Address":
                            SetTextInsidePlainTextControl(sdt, profile.ContactInfo.Address);
                            break;
                        case "DateOfBirth":
                            SetTextInsidePlainTextControl(sdt, profile.ContactInfo.DateOfBirth);
                            break;
                        case "MaritalStatus":
                            // True selects the married label and false the single one, both taken
                            // from _resumeText.
                            SetTextInsidePlainTextControl(sdt, profile.ContactInfo.MaritalStatus ? _resumeText[ResumeText.MarriedTxt] : _resumeText[ResumeText.SingleTxt]);
                            break;
                        case "ObjectiveTitle":
                            SetTextInsidePlainTextControl(sdt, sectionTitleDict[SectionTitle.ObjectiveTitle].SectionName);
                            break;
                        case "Objectives":
                            // The objectives go through the block filler so that each
                            // Environment.NewLine becomes a line break; if this tag sits on a
                            // control that is not a block control, the filler leaves it unchanged.
                            SetTextWithBreakToSdtBlock(sdt, profile.CareerObjectives);
                            break;
                        case "WorkExpTitle":
                            // A hidden section's heading control goes, together with the drawing
                            // that embeds the section's icon and the paragraphs that hold it, and,
                            // in a table layout, the heading's table row.
                            if (!sectionTitleDict[SectionTitle.WorkExpTitle].IsVisible)
                            {
                                RemoveSectionTitle(sdt, RelationshipIDs.GetRelationshipID(_templateResumeName, DocxTagConstants.WorkExpImageId));
                            }
                            else
                            {
                                SetTextInsidePlainTextControl(sdt, sectionTitleDict[SectionTitle.WorkExpTitle].SectionName);
                            }
                            break;
                        case "WorkExpList":
                            // A hidden list control is removed along with one empty paragraph
                            // right after it, or right after its table when the control is a row
                            // control.
                            if (!sectionTitleDict[SectionTitle.WorkExpTitle].IsVisible)
                            {
                                RemoveElementWithEmptySiblings(sdt);
                            }
                            else
                            {
                                // A visible list clones its first inner control once per work
                                // experience; an empty list leaves the heading with no entries
                                // under it.
                                FillWorkExperienceData(sdt, profile.WorkExperiences);
                            }
                            break;
                        case "ProjectTitle":
                            if (!sectionTitleDict[SectionTitle.ProjectTitle].IsVisible)
                            {
                                RemoveSectionTitle(sdt, RelationshipIDs.GetRelationshipID(_templateResumeName, DocxTagConstants.ProjectImageId));
                            }
                            else
                            {
                                SetTextInsidePlainTextControl(sdt, sectionTitleDict[SectionTitle.ProjectTitle].SectionName);
                            }
                            break;
                        case "ProjectList":
                            if (!sectionTitleDict[SectionTitle.ProjectTitle].IsVisible)
                            {
                                RemoveElementWithEmptySiblings(sdt);
                            }
                            else
                            {
                                FillProjectData(sdt, profile.ProjectList);
                            }
                            break;
                        // Education has no visibility check, so its heading and entries are always
                        // filled.
                        case "EducationTitle":
                            SetTextInsidePlainTextControl(sdt, sectionTitleDict[SectionTitle.EducationTitle].SectionName);
                            break;
                        case "EducationList":
                            FillEducationData(sdt, profile.EducationList);
                            break;
                        case "SkillTitle":
                            if (!sectionTitleDict[SectionTitle.SkillTitle].IsVisible)
                            {
                                RemoveSectionTitle(sdt, RelationshipIDs.GetRelationshipID(_templateResumeName, DocxTagConstants.SkillImageId));
                            }
                            else
                            {
                                SetTextInsidePlainTextControl(sdt, sectionTitleDict[SectionTitle.SkillTitle].SectionName);
                            }
                            break;
                        case "SkillList":
                            if (!sectionTitleDict[SectionTitle.SkillTitle].IsVisible)
                            {
                                RemoveElementWithEmptySiblings(sdt);
                            }
                            else
                            {
                                // The skill entries come from the first profile section whose Name
                                // equals the localized skills title, ignoring case; with no such
                                // section only the list control is removed, leaving the heading
                                // and any blank paragraph after it in place.
                                var skillModel = profile.SectionList.FirstOrDefault(section => string.Equals(section.Name, context.Resources.GetString(Resource.String.skill_pageTitle), StringComparison.OrdinalIgnoreCase));
                                if (skillModel != null)
                                {
                                    FillSkillData(sdt, skillModel.EntryList);
                                }
                                else
                                {
                                    sdt.Remove();
                                }
                            }
                            break;
                        case "LanguageTitle":
                            if (!sectionTitleDict[SectionTitle.LanguageTitle].IsVisible)
                            {
                                RemoveSectionTitle(sdt, RelationshipIDs.GetRelationshipID(_templateResumeName, DocxTagConstants.LanguageImageId));
                            }
                            else
                            {
                                SetTextInsidePlainTextControl(sdt, sectionTitleDict[SectionTitle.LanguageTitle].SectionName);
                            }
                            break;
                        case "LanguageList":
                            if (!sectionTitleDict[SectionTitle.LanguageTitle].IsVisible)
                            {
                                RemoveElementWithEmptySiblings(sdt);
                            }
                            else
                            {
                                // Same lookup as for skills, matched against the localized
                                // languages title.
                                var languageModel = profile.SectionList.FirstOrDefault(section => string.Equals(section.Name, context.Resources.GetString(Resource.String.language_pageTitle), StringComparison.OrdinalIgnoreCase));
                                if (languageModel != null)
                                {
                                    FillLanguageData(sdt, languageModel.EntryList);
                                }
                                else
                                {
                                    sdt.Remove();
                                }
                            }
                            break;
                        case "InterestTitle":
                            if (!sectionTitleDict[SectionTitle.InterestTitle].IsVisible)
                            {
                                RemoveSectionTitle(sdt, RelationshipIDs.GetRelationshipID(_templateResumeName, DocxTagConstants.InterestImageId));
                            }
                            else
                            {
                                SetTextInsidePlainTextControl(sdt, sectionTitleDict[SectionTitle.InterestTitle].SectionName);
                            }
                            break;
                        case "InterestList":
                            if (!sectionTitleDict[SectionTitle.InterestTitle].IsVisible)
                            {
                                RemoveElementWithEmptySiblings(sdt);
                            }
                            else
                            {
                                // Same lookup as for skills, matched against the localized
                                // interests title.
                                var interestModel = profile.SectionList.FirstOrDefault(section => string.Equals(section.Name, context.Resources.GetString(Resource.String.interests_pageTitle), StringComparison.OrdinalIgnoreCase));
                                if (interestModel != null)
                                {
                                    FillInterestData(sdt, interestModel.EntryList);
                                }
                                else
                                {
                                    sdt.Remove();
                                }
                            }
                            break;
                        case "AchievementTitle":
                            if (!sectionTitleDict[SectionTitle.AchievementTitle].IsVisible)
                            {
                                RemoveSectionTitle(sdt, RelationshipIDs.GetRelationshipID(_templateResumeName, DocxTagConstants.AchievementImageId));
                            }
                            else
                            {
                                SetTextInsidePlainTextControl(sdt, sectionTitleDict[SectionTitle.AchievementTitle].SectionName);
                            }
                            break;
                        case "AchievementList":
                            if (!sectionTitleDict[SectionTitle.AchievementTitle].IsVisible)
                            {
                                RemoveElementWithEmptySiblings(sdt);
                            }
                            else
                            {
                                // Same lookup as for skills, matched against the localized
                                // achievements title.
                                var achievementModel = profile.SectionList.FirstOrDefault(section => string.Equals(section.Name, context.Resources.GetString(Resource.String.achievement_pageTitle), StringComparison.OrdinalIgnoreCase));
                                if (achievementModel != null)
                                {
                                    FillAchievementData(sdt, achievementModel.EntryList);
                                }
                                else
                                {
                                    sdt.Remove();
                                }
                            }
                            break;
                        case "ReferenceTitle":
                            if (!sectionTitleDict[SectionTitle.ReferenceTitle].IsVisible)
                            {
                                RemoveSectionTitle(sdt, RelationshipIDs.GetRelationshipID(_templateResumeName, DocxTagConstants.ReferenceImageId));
                            }
                            else
                            {
                                SetTextInsidePlainTextControl(sdt, sectionTitleDict[SectionTitle.ReferenceTitle].SectionName);
                            }
                            break;
                        case "ReferenceList":
                            if (!sectionTitleDict[SectionTitle.ReferenceTitle].IsVisible)
                            {
                                RemoveElementWithEmptySiblings(sdt);
                            }
                            else
                            {
                                // Reference entries come straight from the profile's ReferenceList
                                // rather than from a named section.
                                FillReferenceData(sdt, profile.ReferenceList);
                            }
                            break;
                        case "DeclarationTitle":
                            if (!sectionTitleDict[SectionTitle.DeclarationTitle].IsVisible)
                            {
                                RemoveSectionTitle(sdt, RelationshipIDs.GetRelationshipID(_templateResumeName, DocxTagConstants.DeclarationImageId));
                            }
                            else
                            {
                                SetTextInsidePlainTextControl(sdt, sectionTitleDict[SectionTitle.DeclarationTitle].SectionName);
                            }
                            break;
                        case "Declaration":
                            if (!sectionTitleDict[SectionTitle.DeclarationTitle].IsVisible)
                            {
                                RemoveElementWithEmptySiblings(sdt);
                            }
                            else
                            {
                                // The declaration is written through the block filler, so line
                                // breaks in it are kept.
                                SetTextWithBreakToSdtBlock(sdt, profile.Declaration);
                            }
                            break;
                        case "CustomSectionTitle":
                            if (!sectionTitleDict[SectionTitle.CustomSectionTitle].IsVisible)
                            {
                                RemoveSectionTitle(sdt, RelationshipIDs.GetRelationshipID(_templateResumeName, DocxTagConstants.CustomSectionImageId));
                            }
                            else
                            {
                                SetTextInsidePlainTextControl(sdt, sectionTitleDict[SectionTitle.CustomSectionTitle].SectionName);
                            }
                            break;
                        case "CustomSectionList":
                            if (!sectionTitleDict[SectionTitle.CustomSectionTitle].IsVisible)
                            {
                                RemoveElementWithEmptySiblings(sdt);
                            }
                            else
                            {
                                // Custom sections are every profile section whose Name matches
                                // none of the four built-in titles, compared ignoring case, in
                                // profile order. For example, sections named like the skills
                                // title, then 'Volunteering', then 'Courses' give two custom
                                // sections, in that order.
                                var customSectionModel = profile.SectionList.FindAll(section => !listOfExistedSections.Contains(section.Name, StringComparer.OrdinalIgnoreCase));
                                FillCustomSectionData(sdt, customSectionModel);
                            }
                            break;
                        default:
                            break;
                    }
                }

                // Both image replacements share this try block, so an exception while replacing
                // the profile image also skips the signature image, and any exception is swallowed
                // rather than stopping the save.
                try
                {
                    // Add profile image
                    if (!string.IsNullOrEmpty(profile.ProfileImage) && wordDocument.MainDocumentPart.Parts.Any(p => string.Equals(p.RelationshipId, RelationshipIDs.GetRelationshipID(_templateResumeName, DocxTagConstants.ProfileImageId))))
                    {
                        // An image is replaced only when the main part has a relationship with
                        // that id; a part of another type makes the cast throw, which the catch
                        // below absorbs.
                        ImagePart imagePart = (ImagePart)wordDocument.MainDocumentPart.GetPartById(RelationshipIDs.GetRelationshipID(_templateResumeName, DocxTagConstants.ProfileImageId));
                        // The profile stores images as base64 text. A profile without an image
                        // keeps the template image; a malformed value throws here, before the part
                        // is touched, and the catch below leaves the template image in place.
                        byte[] image = Convert.FromBase64String(profile.ProfileImage);
                        // The writer wraps the part stream, emptied first, and is flushed but not
                        // disposed. The package writes the part out when the document is saved or
                        // closed.
                        BinaryWriter writer = new BinaryWriter(imagePart.GetStream(FileMode.Create));
                        writer.Write(image);
                        writer.Flush();
                    }

                    // Add signature image
                    if (!string.IsNullOrEmpty(profile.SignatureImage) && wordDocument.MainDocumentPart.Parts.Any(p => string.Equals(p.RelationshipId, RelationshipIDs.GetRelationshipID(_templateResumeName, DocxTagConstants.SignatureImageId))))
                    {
                        // The signature follows the same steps as the profile image, with its own
                        // relationship id and base64 string.
                        ImagePart imagePart = (ImagePart)wordDocument.MainDocumentPart.GetPartById(RelationshipIDs.GetRelationshipID(_templateResumeName, DocxTagConstants.SignatureImageId));
                        byte[] image = Convert.FromBase64String(profile.SignatureImage);
                        BinaryWriter writer = new BinaryWriter(imagePart.GetStream(FileMode.Create));
                        writer.Write(image);
                        writer.Flush();
                    }
                }
                catch (Exception)
                {
                    // Nothing to do here
                }

                // Unwrapping runs only after every fill above, because all of those lookups find
                // their targets through control tags that this step discards.
                RemoveContentControls(_wordDocument);
                
                // Saves the edited main part into the package; leaving the using block then
                // disposes the package on resumeStream.
                wordDocument.Save();
            }
        }

        /// <summary>
        /// To construct cover letter from Cover letter template
        /// </summary>
        /// <param name="fileStream">Template document stream</param>
        /// <param name="contactInfo">Contact information of the applicant</param>
        /// <param name="coverLetter">Cover letter contents</param>
        public void GenerateCoverLetter(Stream fileStream, ContactInformationModel contactInfo, CoverLetterModel coverLetter)
        {
            // Unlike the résumé path, this reads none of the class fields, so it can be called on
            // its own; the stream must be readable and writable because the package is saved back
            // into it.
            using (WordprocessingDocument wordDocument = WordprocessingDocument.Open(fileStream, true))
            {

                // The lazy Descendants walk runs while the fillers edit runs inside the controls;
                // the controls themselves are not added or removed until RemoveContentControls
                // runs after the loop.
                var sdtElements = wordDocument.MainDocumentPart.Document.Descendants<SdtElement>();

                foreach (var sdt in sdtElements)
                {
                    // Only controls with a tag are filled
                    if (sdt.SdtProperties.Elements<Tag>().Any())
                    {
                        // Contact information group
                        // Find tag
                        string txt = (string)sdt.SdtProperties.GetFirstChild<Tag>().Val;
                        // Tags not listed here fall through the switch and keep their template
                        // text until they are unwrapped.
                        switch (txt)
                        {
                            case "FullName":
                                SetTextInsidePlainTextControl(sdt, contactInfo.Fullname);
                                break;
                            case "EmailAddress":
                                SetTextInsidePlainTextControl(sdt, contactInfo.Email);
                                break;
                            case "PhoneNumber":
                                SetTextInsidePlainTextControl(sdt, contactInfo.Phone);
                                break;
                            case "Address":
                                SetTextInsidePlainTextControl(sdt, contactInfo.Address);
                                break;
                            case "DateTime":
                                // The date text is written exactly as it is stored; no formatting
                                // happens here.
                                SetTextInsidePlainTextControl(sdt, coverLetter.Date);
                                break;
                            case "AddressTo":
                                // The recipient address and the body may span several lines; each
                                // Environment.NewLine becomes a Break inside one run of a block
                                // control.
                                SetTextWithBreakToSdtBlock(sdt, coverLetter.AddressTo);
                                break;
                            case "Body":
                                SetTextWithBreakToSdtBlock(sdt, coverLetter.Body);
                                break;
                        }
                    }
                }

                RemoveContentControls(wordDocument.MainDocumentPart.Document);
                wordDocument.Save();
                // Close follows Save, and the using block then disposes the package that is
                // already closed.
                wordDocument.Close();
            }
        }

        /// <summary>
        /// Removes a hidden list control and a blank spacer paragraph after it. The paragraph is
        /// removed only when its text is empty; a following paragraph that holds any text stays.
        /// </summary>
        private void RemoveElementWithEmptySiblings(SdtElement xElement)
        {
            Paragraph nextSibling;
            if (xElement.GetType() == typeof(SdtRow))
            {
                // A row control's siblings are rows of a table, so the paragraph is looked for
                // after its parent, the table that holds the row; that table itself is not
                // removed.
                nextSibling = xElement.Parent.NextSibling<Paragraph>();
            }
            else
            {
                nextSibling = xElement.NextSibling<Paragraph>();
            }

            // The sibling was looked up before this, because a removed element is detached and no
            // longer has siblings to ask for.
            xElement.Remove();
            if (nextSibling != null && string.IsNullOrEmpty(nextSibling.InnerText))
            {
                nextSibling.Remove();
            }
        }
        
        /// <summary>
        /// Writes multi-line text into the first run of a block control and keeps that run's
        /// properties, so the template's formatting carries over. Other control types are ignored.
        /// For example, with a NewLine of "\n", "Led team\nShipped app" leaves the run with its
        /// emptied original Text, then 'Led team', a Break and 'Shipped app', and every later run
        /// in the first paragraph is removed.
        /// </summary>
        private void SetTextWithBreakToSdtBlock(SdtElement element, string text)
        {
            if (element.GetType() == typeof(SdtBlock))
            {
                // The text must not be null: nothing here guards or catches it, so a null throws
                // out to the caller. Line endings other than Environment.NewLine are not split and
                // stay inside one Text.
                var valueSplit = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

                // Only the first paragraph of the content is trimmed; later paragraphs of the
                // block keep their template text.
                var paragraphs = element.LastChild.Descendants<Paragraph>();
                var paragraph = paragraphs.First();
                // The first run is searched in the whole control and must exist and hold a Text,
                // or the next step throws.
                var firstRun = element.Descendants<Run>().FirstOrDefault();

                // Replace the original text with the first item from the split text, remove the rest if any. This will try to consider the break style
                firstRun.GetFirstChild<Text>().Text = string.Empty;

                // Get the split text. Multi-line compliant
                bool isFirst = true;
                // Each piece after the first is preceded by a Break, so n pieces add n Text
                // elements and n - 1 breaks after the emptied original Text.
                foreach (var item in valueSplit)
                {
                    if (!isFirst)
                    {
                        // Append the break for every end of split phrase
                        firstRun.AppendChild(new Break());
                    }
                    isFirst = false;
                    Text tx = new Text();
                    tx.Text = item;
                    firstRun.AppendChild(tx);
                }

                // Remove the rest of the runs if still have
                var runList = paragraph.Descendants<Run>().Skip(1).Reverse();
                // Reverse buffers the runs before the first Remove, so removing them does not
                // disturb the lazy Descendants walk.
                foreach (var item in runList)
                {
                    item.Remove();
                }
            }
        }

        /// <summary>
        /// Replaces each run, block and row content control in the body by copies of its children,
        /// so the saved file shows the filled text without control wrappers. Controls of other
        /// types, such as cell controls, match no list and stay in place.
        /// </summary>
        private void RemoveContentControls(Document doc)
        {
            // Find all content controls in the document.
            // Find Run Type
            List<SdtRun> cRuns = new List<SdtRun>();
            // Find Block Type
            List<SdtBlock> cBlocks = new List<SdtBlock>();
            // Find table rows
            List<SdtRow> cRows = new List<SdtRow>();

            // The controls are sorted into three lists first. Removing them while walking
            // Descendants would change the sequence being walked. Reverse document order puts a
            // nested control before the one holding it, so it is unwrapped before that is cloned.
            var contentControls = doc.Body.Descendants<SdtElement>().Reverse();

            foreach (SdtElement sdt in contentControls)
            {
                // Exact type comparisons sort the controls into the three lists; a control of any
                // other type matches no branch and is left alone.
                if (sdt.GetType() == typeof(SdtRun))
                {
                    cRuns.Add((SdtRun)sdt);
                }
                else if (sdt.GetType() == typeof(SdtBlock))
                {
                    cBlocks.Add((SdtBlock)sdt);
                }
                else if (sdt.GetType() == typeof(SdtRow))
                {
                    cRows.Add((SdtRow)sdt);
                }
            }

            // For each Run type content control found, do the following.
            foreach (SdtRun cRun in cRuns)
            {
                // Since you don't want to delete the content of the control, you want to
                // move any Run child elements to just before the content control in the document, in order to preserve content.
                foreach (DocumentFormat.OpenXml.OpenXmlElement element in
                    cRun.SdtContentRun.Elements())
                {
                    // Each child is cloned because an element still attached to the control cannot
                    // be inserted under another parent. Inserting every copy just before the
                    // control keeps their order: children A then B give A before the control, then
                    // A B before it.
                    cRun.Parent.InsertBefore(element.CloneNode(true), cRun);
                }

                // Delete the content control from the document.
                cRun.Remove();
            }

            // For each Block type content control found, do the following.
            foreach (SdtBlock cBlock in cBlocks)
            {
                // Since you don't want to delete the content of the control, you want to
                // move any Block child elements to just before the content control in the document, in order to preserve content.
                foreach (DocumentFormat.OpenXml.OpenXmlElement element in
                    cBlock.SdtContentBlock.Elements())
                {
                    // Block children are cloned into whatever held the block, such as the body or
                    // a table cell, in their original order.
                    cBlock.Parent.InsertBefore(element.CloneNode(true), cBlock);
                }

                // Delete the content control from the document.
                cBlock.Remove();
            }

            // For each rows type content control found, do the following.
            foreach (SdtRow cRow in cRows)
            {
                // Since you don't want to delete the content of the control, you want to
                // move any Block child elements to just before the content control in the document, in order to preserve content.
                foreach (DocumentFormat.OpenXml.OpenXmlElement element in
                    cRow.SdtContentRow.Elements())
                {
                    // A row control's children are table rows, and their copies go into the table
                    // that held the control.
                    cRow.Parent.InsertBefore(element.CloneNode(true), cRow);
                }

                // Delete the content control from the document.
                cRow.Remove();
            }
        }

        /// <summary>
        /// Lists the content controls of the document whose tags are to be filled
        /// </summary>
        private List<SdtElement> ListOutElementsToBeChecked()
        {
            // The result keeps document order, so the résumé loop fills controls from top to
            // bottom.
            List<SdtElement> sdtElements = new List<SdtElement>();

            // Tags of single fields and of whole sections; tags used inside list entries, such as
            // CompanyName, are absent, so those controls are reached only through the Fill
            // methods.
            List<string> listOfTxtToBeChecked = new List<string>
            {
                "ContactInfoTitle",
                "FullName",
                "PhoneNumber",
                "EmailAddress",
                "Address",
                "DateOfBirth",
                "MaritalStatus",
                "ObjectiveTitle",
                "Objectives",
                "WorkExpTitle",
                "WorkExpList",
                "ProjectTitle",
                "ProjectList",
                "EducationTitle",
                "EducationList",
                "SkillTitle",
                "SkillList",
                "LanguageTitle",
                "LanguageList",
                "InterestTitle",
                "InterestList",
                "AchievementTitle",
                "AchievementList",
                "ReferenceTitle",
                "ReferenceList",
                "DeclarationTitle",
                "Declaration",
                "CustomSectionTitle",
                "CustomSectionList",
                "DesirePosition"
            };

            // This reads _wordDocument, so it works only after GenerateResume has set it; nested
            // controls are included whenever their own tag is listed.
            var sdtList = _wordDocument.Descendants<SdtElement>();
            foreach (var sdt in sdtList)
            {
                // Controls without a Tag are skipped, which lets the caller read the first Tag
                // without a null check.
                if (sdt.SdtProperties.Elements<Tag>().Any())
                {
                    var sdtTxtData = sdt.SdtProperties.GetFirstChild<Tag>().Val;

                    // The comparison ignores case under the current culture.
                    if (listOfTxtToBeChecked.Contains(sdtTxtData.Value, StringComparer.CurrentCultureIgnoreCase))
                    {
                        sdtElements.Add(sdt);
                    }
                }
            }

            return sdtElements;
        }

        /// <summary>
        /// Writes text into a control's first run, turning each Environment.NewLine into a Break
        /// and deleting the runs after it, so the first run's formatting carries over. Any
        /// exception is swallowed: a control lacking the expected paragraph, run or Text, or a null
        /// value, leaves the control partly or wholly unchanged instead of stopping the document.
        /// </summary>
        private void SetTextInsidePlainTextControl(SdtElement xElement, string value)
        {
            try
            {
                // The content element is taken as the control's last child, after its properties.
                var check = xElement.LastChild;
                // Block and cell content hold paragraphs, so the work is limited to the first
                // paragraph; run and row content are handled in the else branch as a whole.
                if (check.GetType() == typeof(SdtContentBlock) || check.GetType() == typeof(SdtContentCell))
                {
                    // The first paragraph's direct first run must hold a Text; it is cleared
                    // before the split, so a null value leaves that run empty while later runs
                    // keep their template text.
                    var xPara = check.Descendants<Paragraph>().First();
                    (xPara.GetFirstChild<Run>().GetFirstChild<Text>()).Text = string.Empty;

                    var valueSplit = value.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

                    var firstRun = xPara.Descendants<Run>().FirstOrDefault();
                    // Replace the original text with the first item from the split text, remove the rest if any. This will try to consider the break style
                    firstRun.GetFirstChild<Text>().Text = string.Empty;

                    // Get the split text. Multi-line compliant
                    bool isFirst = true;
                    // Each piece after the first is preceded by a Break, so two lines give the
                    // emptied Text, a Text, a Break and a Text.
                    foreach (var item in valueSplit)
                    {
                        if (!isFirst)
                        {
                            // Append the break for every end of split phrase
                            firstRun.AppendChild(new Break());
                        }
                        isFirst = false;
                        Text tx = new Text();
                        tx.Text = item;
                        firstRun.AppendChild(tx);
                    }

                    // Remove the rest of the runs if still have
                    var plainTxtXe = xPara.Descendants<Run>().Skip(1).Reverse();
                    // Every run after the first in this paragraph is removed, so no template text
                    // is left after the new value; later paragraphs are not touched.
                    foreach (var item in plainTxtXe)
                    {
                        item.Remove();
                    }
                }
                else
                {
                    // Here the split comes before any change, so a null value leaves the control
                    // untouched.
                    var valueSplit = value.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

                    // Runs are searched across the whole content; for a row control that spans
                    // every cell, so the value lands in the first run of the row and the runs in
                    // later cells are removed.
                    var firstRun = check.Descendants<Run>().FirstOrDefault();
                    // Replace the original text with the first item from the split text, remove the rest if any. This will try to consider the break style
                    firstRun.GetFirstChild<Text>().Text = string.Empty;

                    // Get the split text. Multi-line compliant
                    bool isFirst = true;
                    foreach (var item in valueSplit)
                    {
                        if (!isFirst)
                        {
                            // Append the break for every end of split phrase
                            firstRun.AppendChild(new Break());
                        }
                        isFirst = false;
                        Text tx = new Text();
                        tx.Text = item;
                        firstRun.AppendChild(tx);
                    }

                    // Remove the rest of the runs if still have
                    var simpleTxtXe = check.Descendants<Run>().Skip(1).Reverse();
                    foreach (var item in simpleTxtXe)
                    {
                        item.Remove();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removes a hidden section's heading control, then the drawing whose picture embeds
        /// imageId together with the paragraphs around it, then, for a heading inside a table cell,
        /// the heading's table row. Exceptions in the image step are swallowed, so the heading and
        /// row are still removed when the template has no such picture.
        /// </summary>
        private void RemoveSectionTitle(SdtElement xElement, string imageId)
        {
            // Get parent first
            OpenXmlElement parentXe = xElement.Parent;
            // The parent was read before this, because Remove detaches the control and clears its
            // Parent.
            xElement.Remove();

            // Remove its icon as well
            try
            {
                // Nothing image-related is touched unless the main part has a relationship with
                // this id; the image part itself stays in the package and only its drawing leaves
                // the text.
                if (_wordDocument.MainDocumentPart.Parts.Any(p => string.Equals(p.RelationshipId, imageId)))
                {
                    // Get the image needs to be removed
                    var blippers = _wordDocument.Descendants<DocumentFormat.OpenXml.Drawing.Blip>();
                    // The first picture in the document that embeds this relationship is chosen;
                    // when none does, blip is null and the exception from blip.Parent ends this
                    // block.
                    var blip = blippers.FirstOrDefault(b => b.Embed.Value == imageId);

                    #region Removing Parent Image
                    // Get the parent first
                    OpenXmlElement parent = blip.Parent;
                    // Climbs from the picture element until the enclosing Drawing is reached or
                    // the root is passed.
                    while (parent != null && !(parent is Drawing))
                    {
                        // Iterate upwards to get the parent
                        parent = parent.Parent;
                    }

                    // Remove the drawing element
                    if (parent != null && parent is Drawing)
                    {
                        // The element two levels above the Drawing, normally the paragraph around
                        // the run that holds it, is read before the Drawing is taken out of that
                        // run.
                        var drawingParent = (Drawing)parent;

                        // Get greatgrandparent
                        var greatgrandparent = drawingParent.Parent.Parent;

                        // Remove the element
                        drawingParent.Parent.RemoveChild(drawingParent);

                        // Remove greatgrandparent paragraph
                        while (greatgrandparent != null && greatgrandparent is Paragraph)
                        {
                            // Removes that paragraph and each following sibling paragraph up to
                            // the first element that is not a paragraph. For example, an icon
                            // paragraph, two blank paragraphs, then a table: three paragraphs go
                            // and the table stays. If the starting element is not a paragraph,
                            // only the drawing is removed.
                            var nextSibling = greatgrandparent.NextSibling();
                            // Remove it
                            greatgrandparent.Remove();
                            // Get the next sibling
                            greatgrandparent = nextSibling;
                        }
                    }
                    #endregion
                }
            }
            catch (Exception)
            {
            }

            // In two-column templates the title sits in a table cell. The cell's parent is the
            // row, and the row is removed as a whole; a table left with no row goes too.
            if (parentXe.GetType() == typeof(TableCell))
            {
                // Its for two column resume
                // Remove the row, section title should be the single element in the row
                var table = parentXe.Parent.Parent;
                // The table was read first, because removing the row clears the row's Parent.
                parentXe.Parent.Remove();
                // A table that still has rows keeps them; only a table left empty is removed.
                if (!table.Elements<TableRow>().Any())
                {
                    table.Remove();
                }
            }
        }

        /// <summary>
        /// Expands a list control by cloning its first inner control once per work experience,
        /// filling the copy's tagged controls and appending it, then removing the original. The
        /// content must hold at least one control, or First throws out of GenerateResume; an empty
        /// list leaves the content with no entries.
        /// </summary>
        private void FillWorkExperienceData(SdtElement xElement, IList<WorkExperienceModel> workExpList)
        {
            // LastChild is the control's content element, which follows its properties.
            var sdtContentBlock = xElement.LastChild;
            var controlInstance = sdtContentBlock.Elements<SdtElement>().First();

            foreach (var item in workExpList)
            {
                // Clone the instance
                var clonedModel = (SdtElement)controlInstance.CloneNode(true);

                // Get the content Block
                var sdtBlock = clonedModel.LastChild;

                // Get the content
                foreach (var cloneModel in sdtBlock.Descendants<SdtElement>())
                {
                    // Find children of contents
                    if (cloneModel.SdtProperties.Elements<Tag>().Any())
                    {
                        // Find tag
                        string txt = (string)cloneModel.SdtProperties.GetFirstChild<Tag>().Val;
                        // Tags not listed here keep the template's text in every copy.
                        switch (txt)
                        {
                            case "CompanyName":
                                SetTextInsidePlainTextControl(cloneModel, item.CompanyName);
                                break;
                            case "WorkDuration":
                                // The duration is the two dates joined by " - "; a null value is
                                // concatenated as empty, giving for example "2019 - ".
                                SetTextInsidePlainTextControl(cloneModel, item.JoiningDate + " - " + item.LeavingDate);
                                break;
                            case "Position":
                                SetTextInsidePlainTextControl(cloneModel, item.Designation);
                                break;
                            case "JobDesc":
                                // The job description may span several lines; the block filler
                                // does nothing when this tag is on a control that is not a block
                                // control.
                                SetTextWithBreakToSdtBlock(cloneModel, item.JobDescription);
                                break;
                        }
                    }
                }

                // Appending at the end of the content places each copy after the previous one, so
                // the entries keep the list's order.
                sdtContentBlock.AppendChild(clonedModel);
            }
            // The original is removed only after every copy is made, since each copy is cloned
            // from it.
            sdtContentBlock.RemoveChild(controlInstance);
        }
    
        /// <summary>
        /// Same cloning as for work experience, applied to projects; the content must hold at least
        /// one control, or First throws.
        /// </summary>
        private void FillProjectData(SdtElement xElement, IList<ProjectModel> projectList)
        {
            var sdtContentBlock = xElement.LastChild;
            var controlInstance = sdtContentBlock.Elements<SdtElement>().First();

            foreach (var item in projectList)
            {
                // Clone the instance
                var clonedModel = (SdtElement)controlInstance.CloneNode(true);

                // Get the content Block
                var sdtBlock = clonedModel.LastChild;

                // Get the content
                foreach (var cloneModel in sdtBlock.Descendants<SdtElement>())
                {
                    // Find children of contents
                    if (cloneModel.SdtProperties.Elements<Tag>().Any())
                    {
                        // Find tag
                        string txt = (string)cloneModel.SdtProperties.GetFirstChild<Tag>().Val;
                        switch (txt)
                        {
                            case "ProjectName":
                                SetTextInsidePlainTextControl(cloneModel, item.ProjectTitle);
                                break;
                            case "ProjectDuration":
                                SetTextInsidePlainTextControl(cloneModel, item.Duration);
                                break;
                            case "Role":
                                SetTextInsidePlainTextControl(cloneModel, item.Role);
                                break;
                            case "TeamSize":
                                // The team size is prefixed with the localized label and ": ", so
                                // a label of "Team size" and a size of 5 give "Team size: 5".
                                SetTextInsidePlainTextControl(cloneModel, _resumeText[ResumeText.TeamSizeTxt] + ": " + item.TeamSize);
                                break;
                            case "ProjectDesc":
                                SetTextWithBreakToSdtBlock(cloneModel, item.Description);
                                break;
                        }
                    }
                }

                sdtContentBlock.AppendChild(clonedModel);
            }
            sdtContentBlock.RemoveChild(controlInstance);
        }

        /// <summary>
        /// Same cloning as for work experience, applied to education entries.
        /// </summary>
        private void FillEducationData(SdtElement xElement, IList<EducationModel> educationList)
        {
            var sdtContentBlock = xElement.LastChild;
            var controlInstance = sdtContentBlock.Elements<SdtElement>().First();

            foreach (var item in educationList)
            {
                // Clone the instance
                var clonedModel = (SdtElement)controlInstance.CloneNode(true);

                // Get the content Block
                var sdtBlock = clonedModel.LastChild;

                // Get the content
                foreach (var cloneModel in sdtBlock.Descendants<SdtElement>())
                {
                    // Find children of contents
                    if (cloneModel.SdtProperties.Elements<Tag>().Any())
                    {
                        // Find tag
                        string txt = (string)cloneModel.SdtProperties.GetFirstChild<Tag>().Val;
                        switch (txt)
                        {
                            case "EduOrganization":
                                SetTextInsidePlainTextControl(cloneModel, item.Organization);
                                break;
                            case "Course":
                                SetTextInsidePlainTextControl(cloneModel, item.CourseDegree);
                                break;
                            case "Mark":
                                // The mark is prefixed with the localized label and ": ", for
                                // example "Mark: 8.5".
                                SetTextInsidePlainTextControl(cloneModel, _resumeText[ResumeText.MarkTxt] + ": " + item.Mark);
                                break;
                            case "LearningDuration":
                                // An ongoing course shows the localized present word instead of
                                // EndDate, as in "2020 - Present"; otherwise both dates appear, as
                                // in "2016 - 2020".
                                SetTextInsidePlainTextControl(cloneModel, item.StartDate + " - " + ((item.IsPursuing) ? _resumeText[ResumeText.PresentTxt] : item.EndDate));
                                break;
                        }
                    }
                }

                sdtContentBlock.AppendChild(clonedModel);
            }
            sdtContentBlock.RemoveChild(controlInstance);
        }

        /// <summary>
        /// Clones the first inner control once per skill and writes each entry's Title and Details
        /// into the Skill and SkillDesc controls of its copy.
        /// </summary>
        private void FillSkillData(SdtElement xElement, IList<EntryModel> skillList)
        {
            var sdtContentBlock = xElement.LastChild;
            var controlInstance = sdtContentBlock.Elements<SdtElement>().First();

            foreach (var item in skillList)
            {
                // Clone the instance
                var clonedModel = (SdtElement)controlInstance.CloneNode(true);

                // Get the content Block
                var sdtBlock = clonedModel.LastChild;

                // Get the content
                foreach (var cloneModel in sdtBlock.Descendants<SdtElement>())
                {
                    // Find children of contents
                    if (cloneModel.SdtProperties.Elements<Tag>().Any())
                    {
                        // Find tag
                        string txt = (string)cloneModel.SdtProperties.GetFirstChild<Tag>().Val;
                        switch (txt)
                        {
                            case "Skill":
                                SetTextInsidePlainTextControl(cloneModel, item.Title);
                                break;
                            case "SkillDesc":
                                SetTextInsidePlainTextControl(cloneModel, item.Details);
                                break;
                        }
                    }
                }

                sdtContentBlock.AppendChild(clonedModel);
            }
            sdtContentBlock.RemoveChild(controlInstance);
        }

        /// <summary>
        /// Same cloning as for skills, writing Title and Details into the Language and LanguageDesc
        /// controls.
        /// </summary>
        private void FillLanguageData(SdtElement xElement, IList<EntryModel> languageList)
        {
            var sdtContentBlock = xElement.LastChild;
            var controlInstance = sdtContentBlock.Elements<SdtElement>().First();

            foreach (var item in languageList)
            {
                // Clone the instance
                var clonedModel = (SdtElement)controlInstance.CloneNode(true);

                // Get the content Block
                var sdtBlock = clonedModel.LastChild;

                // Get the content
                foreach (var cloneModel in sdtBlock.Descendants<SdtElement>())
                {
                    // Find children of contents
                    if (cloneModel.SdtProperties.Elements<Tag>().Any())
                    {
                        // Find tag
                        string txt = (string)cloneModel.SdtProperties.GetFirstChild<Tag>().Val;
                        switch (txt)
                        {   
                            case "Language":
                                SetTextInsidePlainTextControl(cloneModel, item.Title);
                                break;
                            case "LanguageDesc":
                                SetTextInsidePlainTextControl(cloneModel, item.Details);
                                break;
                        }
                    }
                }

                sdtContentBlock.AppendChild(clonedModel);
            }
            sdtContentBlock.RemoveChild(controlInstance);
        }

        /// <summary>
        /// Same cloning as for skills, writing Title and Details into the Interest and InterestDesc
        /// controls.
        /// </summary>
        private void FillInterestData(SdtElement xElement, IList<EntryModel> interestList)
        {
            var sdtContentBlock = xElement.LastChild;
            var controlInstance = sdtContentBlock.Elements<SdtElement>().First();

            foreach (var item in interestList)
            {
                // Clone the instance
                var clonedModel = (SdtElement)controlInstance.CloneNode(true);

                // Get the content Block
                var sdtBlock = clonedModel.LastChild;

                // Get the content
                foreach (var cloneModel in sdtBlock.Descendants<SdtElement>())
                {
                    // Find children of contents
                    if (cloneModel.SdtProperties.Elements<Tag>().Any())
                    {
                        // Find tag
                        string txt = (string)cloneModel.SdtProperties.GetFirstChild<Tag>().Val;
                        switch (txt)
                        {
                            case "Interest":
                                SetTextInsidePlainTextControl(cloneModel, item.Title);
                                break;
                            case "InterestDesc":
                                SetTextInsidePlainTextControl(cloneModel, item.Details);
                                break;
                        }
                    }
                }

                sdtContentBlock.AppendChild(clonedModel);
            }
            sdtContentBlock.RemoveChild(controlInstance);
        }

        /// <summary>
        /// Same cloning as for skills, writing Title and Details into the Achievement and
        /// AchievementDesc controls.
        /// </summary>
        private void FillAchievementData(SdtElement xElement, IList<EntryModel> achievementList)
        {
            var sdtContentBlock = xElement.LastChild;
            var controlInstance = sdtContentBlock.Elements<SdtElement>().First();

            foreach (var item in achievementList)
            {
                // Clone the instance
                var clonedModel = (SdtElement)controlInstance.CloneNode(true);

                // Get the content Block
                var sdtBlock = clonedModel.LastChild;

                // Get the content
                foreach (var cloneModel in sdtBlock.Descendants<SdtElement>())
                {
                    // Find children of contents
                    if (cloneModel.SdtProperties.Elements<Tag>().Any())
                    {
                        // Find tag
                        string txt = (string)cloneModel.SdtProperties.GetFirstChild<Tag>().Val;
                        switch (txt)
                        {
                            case "Achievement":
                                SetTextInsidePlainTextControl(cloneModel, item.Title);
                                break;
                            case "AchievementDesc":
                                SetTextInsidePlainTextControl(cloneModel, item.Details);
                                break;
                        }
                    }
                }

                sdtContentBlock.AppendChild(clonedModel);
            }
            sdtContentBlock.RemoveChild(controlInstance);
        }

        /// <summary>
        /// Same cloning as for work experience, with five reference fields each written exactly as
        /// stored.
        /// </summary>
        private void FillReferenceData(SdtElement xElement, IList<ReferenceModel> referenceList)
        {
            var sdtContentBlock = xElement.LastChild;
            var controlInstance = sdtContentBlock.Elements<SdtElement>().First();

            foreach (var item in referenceList)
            {
                // Clone the instance
                var clonedModel = (SdtElement)controlInstance.CloneNode(true);

                // Get the content Block
                var sdtBlock = clonedModel.LastChild;

                // Get the content
                foreach (var cloneModel in sdtBlock.Descendants<SdtElement>())
                {
                    // Find children of contents
                    if (cloneModel.SdtProperties.Elements<Tag>().Any())
                    {
                        // Find tag
                        string txt = (string)cloneModel.SdtProperties.GetFirstChild<Tag>().Val;
                        switch (txt)
                        {
                            case "RefName":
                                SetTextInsidePlainTextControl(cloneModel, item.FullName);
                                break;
                            case "RefPosition":
                                SetTextInsidePlainTextControl(cloneModel, item.Designation);
                                break;
                            case "RefOrganization":
                                SetTextInsidePlainTextControl(cloneModel, item.Organization);
                                break;
                            case "RefPhoneNumber":
                                SetTextInsidePlainTextControl(cloneModel, item.PhoneNumber);
                                break;
                            case "RefEmailAddress":
                                SetTextInsidePlainTextControl(cloneModel, item.EmailAddress);
                                break;
                        }
                    }
                }

                sdtContentBlock.AppendChild(clonedModel);
            }
            sdtContentBlock.RemoveChild(controlInstance);
        }

        /// <summary>
        /// Builds one copy of the section template per custom section. The first run control in the
        /// copy gets the section's name, and the entries become cloned table rows or cloned block
        /// controls, depending on whether the copy's content ends with a table or a block control.
        /// With neither, only the name is filled.
        /// </summary>
        private void FillCustomSectionData(SdtElement xElement, IList<SectionModel> customSections)
        {
            var sdtContentBlock = xElement.LastChild;
            var controlInstance = sdtContentBlock.Elements<SdtElement>().First();

            foreach (var item in customSections)
            {
                // Clone the instance
                var clonedModel = (SdtElement)controlInstance.CloneNode(true);

                // Get the content Block
                var sdtBlock = clonedModel.LastChild;

                // The heading is the first run control anywhere in the copy; one must exist, or
                // First throws out of GenerateResume.
                var sectionTitle = sdtBlock.Descendants<SdtRun>().First();
                SetTextInsidePlainTextControl(sectionTitle, item.Name);

                // Does contain table but this holds until requested this is not inserted over other elements
                if (sdtBlock.LastChild.GetType() == typeof(Table))
                {
                    // In the table layout the last row of the first table is the row template; any
                    // rows above it stay unchanged.
                    var sdtTable = sdtBlock.Elements<Table>().First();
                    var originalTableRow = sdtTable.Descendants<TableRow>().Last();

                    foreach (var entryItem in item.EntryList)
                    {
                        // Clone the original row
                        var clonedRow = (TableRow)originalTableRow.CloneNode(true);

                        // Listed first, because each control is removed from the row below.
                        foreach (var childControl in clonedRow.Descendants<SdtElement>().ToList())
                        {
                            // Find tag
                            if (childControl.SdtProperties.Elements<Tag>().Any())
                            {
                                // Find tag
                                string txt = (string)childControl.SdtProperties.GetFirstChild<Tag>().Val;
                                // Only the two entry tags are filled; any other tagged control in
                                // the row keeps its template text.
                                switch (txt)
                                {
                                    case "CustomItem":
                                        SetTextInsidePlainTextControl(childControl, entryItem.Title);
                                        break;
                                    case "CustomItemDesc":
                                        SetTextInsidePlainTextControl(childControl, entryItem.Details);
                                        break;
                                }
                            }

                            // Replace the data with Open XML objects
                            // Replace each runs with the objects
                            if (childControl.GetType() == typeof(SdtRun))
                            {
                                // Run and block controls in the copied row are replaced at once by
                                // copies of their children, as RemoveContentControls does, so the
                                // row holds plain content; a control of any other type is dropped
                                // with its content by the Remove below.
                                foreach (OpenXmlElement element in
                                    ((SdtRun)childControl).SdtContentRun.Elements())
                                {
                                    childControl.Parent.InsertBefore(element.CloneNode(true), childControl);
                                }
                            }
                            else if (childControl.GetType() == typeof(SdtBlock))
                            {
                                foreach (OpenXmlElement element in
                                    ((SdtBlock)childControl).SdtContentBlock.Elements())
                                {
                                    childControl.Parent.InsertBefore(element.CloneNode(true), childControl);
                                }
                            }

                            // Replace the content control (SDT) with the Open XML elements
                            childControl.Remove();
                        }
                        // Copies go after the template row, which is the last row, so entries keep
                        // their order once it is removed; an empty EntryList leaves the table
                        // without that row.
                        sdtTable.AppendChild(clonedRow);
                    }
                    // Remove the template row
                    sdtTable.RemoveChild(originalTableRow);
                }
                else if (sdtBlock.LastChild.GetType() == typeof(SdtBlock))
                {
                    // consists Block instance
                    var controlBlockInstance = sdtBlock.Elements<SdtElement>().First();

                    // In the block layout the first control directly inside the content is the
                    // entry template, cloned for each entry and appended after it.
                    foreach (var entryItem in item.EntryList)
                    {
                        // Clone the instance
                        var clonedBlock = (SdtElement)controlBlockInstance.CloneNode(true);

                        // The tagged controls inside each copy stay wrapped here and are unwrapped
                        // later by RemoveContentControls.
                        foreach (var childControl in clonedBlock.Descendants<SdtElement>())
                        {
                            // Find children of contents
                            if (childControl.SdtProperties.Elements<Tag>().Any())
                            {
                                // Find tag
                                string txt = (string)childControl.SdtProperties.GetFirstChild<Tag>().Val;
                                switch (txt)
                                {
                                    case "CustomItem":
                                        SetTextInsidePlainTextControl(childControl, entryItem.Title);
                                        break;
                                    case "CustomItemDesc":
                                        SetTextInsidePlainTextControl(childControl, entryItem.Details);
                                        break;
                                }
                            }
                        }

                        // Each entry is appended to the section copy's own content, not to the
                        // outer list.
                        sdtBlock.AppendChild(clonedBlock);
                    }
                    sdtBlock.RemoveChild(controlBlockInstance);
                }

                // Each finished section copy is appended to the list content in the order FindAll
                // returned the sections.
                sdtContentBlock.AppendChild(clonedModel);
            }
            // The section template is removed last, after every copy has been cloned from it; an
            // empty custom-section list leaves no sections.
            sdtContentBlock.RemoveChild(controlInstance);
        }
    }
}
