using System.Collections.Generic;
using System.IO;
using docxresumecreator.Constants;
using docxresumecreator.Models;
using docxresumecreator.Utilities;

namespace docxresumecreator.ViewModels
{
    /// <summary>
    /// The .docx files of the résumé folder; file names are given with their extension.
    /// </summary>
    public class ResumeViewModel
    {
        /// <summary>
        /// Every .docx in the folder by file name (ResumeActivity keeps the choice under SORT_NAME):
        /// 1 ascending, otherwise (0, or -1 when never chosen) descending. An absent folder gives an
        /// empty list.
        /// </summary>
        public List<FileBasicInfoModel> QueryAllResumes(int sortBy)
        {
            var resumes = new List<FileBasicInfoModel>();
            var directory = Utils.GetResumeDirectory();
            if (!Directory.Exists(directory))
            {
                return resumes;
            }

            foreach (var path in Directory.GetFiles(directory, Constant.DOCX_EX))
            {
                resumes.Add(new FileBasicInfoModel
                {
                    FileName = Path.GetFileName(path),
                    FilePath = path,
                    FileSize = (new FileInfo(path).Length + 1023) / 1024,
                    CreatedDate = File.GetCreationTime(path)
                });
            }

            resumes.Sort((a, b) => sortBy == 1 ? a.CompareFileNameTo(b) : b.CompareFileNameTo(a));
            return resumes;
        }

        public void Delete(string filePath)
        {
            File.Delete(filePath);
        }

        public void Clone(string fileName, string newFileName)
        {
            File.Copy(Path.Combine(Utils.GetResumeDirectory(), fileName), Path.Combine(Utils.GetResumeDirectory(), newFileName));
        }

        public void Rename(string fileName, string newFileName)
        {
            File.Move(Path.Combine(Utils.GetResumeDirectory(), fileName), Path.Combine(Utils.GetResumeDirectory(), newFileName));
        }
    }
}
