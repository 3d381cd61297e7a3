/*
 * Maps, for each template file name, the placeholder image ids in DocxTagConstants to the
 * relationship ids that template actually uses. GetRelationshipID builds the table on its first
 * call and then does a two-level lookup: template name first, then placeholder id. Any failed
 * lookup is swallowed and yields an empty string, so callers must treat an empty result as "this
 * template has no such image". The table is a static field, shared by every caller for as long as
 * the process runs.
 */
using System;
using System.Collections.Generic;

namespace docxresumecreator.Data
{
    public class RelationshipIDs
    {
        /// <summary>
        /// The outer key is a template file name as in TemplateNames, the inner key a
        /// DocxTagConstants image id, and the value that template's own id; the field is null until
        /// Initilize runs.
        /// </summary>
        private static IDictionary<string, IDictionary<string, string>> _relationshipIDs;

        /// <summary>
        /// For example, ("Modern green.docx", "rId11") returns "rId12", while ("Creative red.docx",
        /// "rId5") returns an empty string because that template maps only rId1001 and rId1002.
        /// </summary>
        public static string GetRelationshipID(string resumeTemplateName, string partId)
        {
            // Starting empty means every failure path returns the same value.
            var relationshipID = string.Empty;

            // Lazy setup: the first call builds the table and later calls reuse it.
            if(_relationshipIDs == null)
            {
                Initilize();
            }
            
            try
            {
                // A missing template or part id throws KeyNotFoundException, and a null argument
                // throws ArgumentNullException; both land in the catch below and leave
                // relationshipID empty.
                relationshipID = _relationshipIDs[resumeTemplateName][partId];
            }
            catch(Exception e)
            {

            }
          
            // The result is an empty string, never null, when nothing matched.
            return relationshipID;
        }

        /// <summary>
        /// Replaces the whole table with fresh dictionaries. Keys must spell template names
        /// exactly, case and .docx included, because the default string comparer is case-sensitive.
        /// </summary>
        private static void Initilize()
        {
            // Only the Modern green, Modern blue and Modern tan entries map the section icon ids
            // rId5 to rId13. In those three, ids 5 to 10 map to themselves, while reference,
            // declaration and custom section rotate (rId11 to rId12, rId12 to rId13, rId13 to
            // rId11), so each must be looked up, never assumed equal. The profile id rId1001 and
            // signature id rId1002 map to different targets per template, for example rId4 and
            // rId6 for Professional yellow against rId11 and rId12 for Organic shapes.
            _relationshipIDs = new Dictionary<string, IDictionary<string, string>>
            {
                {"Professional yellow.docx", new Dictionary<string, string>
                                        {
                                            //Profile photo id
                                            {"rId1001", "rId4"},
                                            //Signature photo id
                                            {"rId1002", "rId6"}
                                        }
                },
                {"Creative red.docx", new Dictionary<string, string>
                                        {
                                            //Profile photo id
                                            {"rId1001", "rId7"},
                                            //Signature photo id
                                            {"rId1002", "rId8"}
                                        }
                },
                {"Creative purple.docx", new Dictionary<string, string>
                                        {
                                            //Profile photo id
                                            {"rId1001", "rId8"},
                                            //Signature photo id
                                            {"rId1002", "rId9"}
                                        }
                },
                {"Modern green.docx", new Dictionary<string, string>
                                        {
                                            //Profile photo id
                                            {"rId1001", "rId4"},
                                            //WorkExp Image id
                                            {"rId5", "rId5"},
                                            //Project photo id
                                            {"rId6", "rId6"},
                                            //Skill photo id
                                            {"rId7", "rId7"},
                                            //Language photo id
                                            {"rId8", "rId8"},
                                            //Interest photo id
                                            {"rId9", "rId9"},
                                            //Achievement photo id
                                            {"rId10", "rId10"},
                                            //Reference photo id
                                            {"rId11", "rId12"},
                                            //Declaration id
                                            {"rId12", "rId13"},
                                            //Custom section photo id
                                            {"rId13", "rId11"},
                                            //Signature photo id
                                            {"rId1002", "rId14"}
                                        }
                },
                {"Modern blue.docx", new Dictionary<string, string>
                                        {
                                            //Profile photo id
                                            {"rId1001", "rId4"},
                                            //WorkExp Image id
                                            {"rId5", "rId5"},
                                            //Project photo id
                                            {"rId6", "rId6"},
                                            //Skill photo id
                                            {"rId7", "rId7"},
                                            //Language photo id
                                            {"rId8", "rId8"},
                                            //Interest photo id
                                            {"rId9", "rId9"},
                                            //Achievement photo id
                                            {"rId10", "rId10"},
                                            //Reference photo id
                                            {"rId11", "rId12"},
                                            //Declaration id
                                            {"rId12", "rId13"},
                                            //Custom section photo id
                                            {"rId13", "rId11"},
                                            //Signature photo id
                                            {"rId1002", "rId14"}
                                        }
                },
                {"Modern tan.docx", new Dictionary<string, string>
                                        {
                                            //Profile photo id
                                            {"rId1001", "rId4"},
                                            //WorkExp Image id
                                            {"rId5", "rId5"},
                                            //Project photo id
                                            {"rId6", "rId6"},
                                            //Skill photo id
                                            {"rId7", "rId7"},
                                            //Language photo id
                                            {"rId8", "rId8"},
                                            //Interest photo id
                                            {"rId9", "rId9"},
                                            //Achievement photo id
                                            {"rId10", "rId10"},
                                            //Reference photo id
                                            {"rId11", "rId12"},
                                            //Declaration id
                                            {"rId12", "rId13"},
                                            //Custom section photo id
                                            {"rId13", "rId11"},
                                            //Signature photo id
                                            {"rId1002", "rId14"}
                                        }
                },
                {"Modern dark blue.docx", new Dictionary<string, string>
                                        {
                                            //Profile photo id
                                            {"rId1001", "rId8"},
                                            //Signature photo id
                                            {"rId1002", "rId9"}
                                        }
                },
                {"Professional modern.docx", new Dictionary<string, string>
                                        {
                                            //Profile photo id
                                            {"rId1001", "rId7"},
                                            //Signature photo id
                                            {"rId1002", "rId8"}
                                        }
                },
                {"Professional.docx", new Dictionary<string, string>
                                        {
                                            //Profile photo id
                                            {"rId1001", "rId8"},
                                            //Signature photo id
                                            {"rId1002", "rId9"}
                                        }
                },
                {"Organic shapes.docx", new Dictionary<string, string>
                                        {
                                            //Profile photo id
                                            {"rId1001", "rId11"},
                                            //Signature photo id
                                            {"rId1002", "rId12"}
                                        }
                },
            };
        }
    }
}
