using docxresumecreator.Persistent;

namespace docxresumecreator.ViewModels
{
    /// <summary>
    /// Whole-profile reads and writes for the screens that load or export a profile file.
    /// </summary>
    public class DatabaseRepositoryViewModel
    {
        public T GetWithChildren<T>(object id, bool recursive) where T : class, new()
        {
            return DatabaseRepository.GetWithChildren<T>(id, recursive);
        }

        public void InsertWithChildren(object obj, bool recursive)
        {
            DatabaseRepository.InsertWithChildren(obj, recursive);
        }
    }
}
