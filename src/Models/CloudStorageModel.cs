/*
 * Pairs a cloud storage name with the integer resource id of its icon.
 */
namespace docxresumecreator.Models
{
    public class CloudStorageModel
    {
        
        public int CloudIconResId { get; set; }
        public string CloudName { get; set; }
    }
}
