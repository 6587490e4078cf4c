/*
 * Links a storage URL to a case through PatientTrateCaseId, and ToString prints its three fields
 * as one comma-separated line.
 */
namespace CoreData
{
    public class CloudStorageInfo
    {
        public int Id { get; set; }
        public long PatientTrateCaseId { get; set; }
        public string AzureBlobUrl { get; set; }
        public override string ToString()
        {
            return string.Format("id={0},", Id) +
                   string.Format("PatientTrateCaseId={0}, ", PatientTrateCaseId) +
                   "AzureBlobUrl=" + AzureBlobUrl;
        }
    }
}
