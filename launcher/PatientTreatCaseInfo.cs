/*
 * Holds one treatment case record: numeric and GUID identifiers, the owning patient's id, device,
 * date, folder paths, preparation type and tooth system. Comments starts as an empty string rather
 * than null.
 */
using System;

namespace launcher
{
    public class PatientTreatCaseInfo
    {
        public int Id { get; set; }
        public Guid Uuid { get; set; }
        public int PatientId { get; set; }
        public string Device { get; set; }
        public string DignoseDate { get; set; }
        public string WorkspacePath { get; set; }
        public string OutputDataPath { get; set; }
        public string Comments { get; set; } = "";
        public int PreparationType { get; set; }

        public int ToothSystemId { get; set; }
        public override string ToString()
        {
            // Every field is followed by a comma, so the text ends with a trailing comma after
            // Comments.
            return string.Format("id={0},", Id) +
                   string.Format("Uuid={0}, ", Uuid) +
                   string.Format("PatientId={0},", PatientId) +
                   "Device=" + Device + "," +
                   "DignoseDate=" + DignoseDate + "," +
                   "WorkspacePath=" + WorkspacePath + "," +
                   "OutputDataPath=" + OutputDataPath + "," +
                   string.Format("PreparationType={0},", PreparationType) +
                   string.Format("ToothSystemId={0},", ToothSystemId) +
                   "Comments=" + Comments + ",";
        }
    }
}
