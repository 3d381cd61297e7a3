/*
 * Holds a file's name, size, path and creation time, with two ways to compare records: by creation
 * time or by name.
 */
using System;

namespace docxresumecreator.Models
{
    public class FileBasicInfoModel
    {
        public string FileName { get; set; }
        public long FileSize { get; set; }
        public string FilePath { get; set; }
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// Both compare methods cast obj, so anything other than a FileBasicInfoModel throws
        /// InvalidCastException.
        /// </summary>
        public int CompareCreatedDateTo(object obj)
        {
            var info = (FileBasicInfoModel)obj;
            return CreatedDate.CompareTo(info.CreatedDate);
        }
        public int CompareFileNameTo(object obj)
        {
            var info = (FileBasicInfoModel)obj;
            return FileName.CompareTo(info.FileName);
        }

    }
}
