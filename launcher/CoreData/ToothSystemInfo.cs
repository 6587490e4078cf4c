/*
 * Associates a ToothSystemId with a case through PatientTrateCaseId, and ToString formats all
 * three values into one comma-separated line.
 */
namespace CoreData
{
    public class ToothSystemInfo
    {
        public int Id { get; set; }
        public long PatientTrateCaseId { get; set; }
        public int ToothSystemId { get; set; }
        public override string ToString()
        {
            return string.Format("id={0},", Id) +
                   string.Format("PatientTrateCaseId={0}, ", PatientTrateCaseId) +
                   string.Format("ToothSystemId={0},", ToothSystemId);
        }
    }
}
