/*
 * A plain data holder with three path strings and two integer ids, all settable, and no logic.
 */
namespace GarraVo
{
    public class VersionDetails
    {
        public string CentralFilePath { get; set; }
        
        public string FilePath { get; set; }
        
        public string LocalFilePath { get; set; }

        public int FileId { get; set; }

        public int DocumentId { get; set; }
    }
}
