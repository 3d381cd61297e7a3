/*
 * Pairs a virtual template PDF name with an actual template PDF name.
 */
using System;

namespace docxresumecreator.Models
{
    public class MappingFileNameModel
    {
        public String VirtualTempatePdfName { get; set; }
        public String ActualTempatePdfName { get; set; }
    }
}
