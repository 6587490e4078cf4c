/*
 * Holds one case's patient, device, date, folder, workflow and tooth-number values. OemType starts
 * at -1 and OemOutputPath starts empty until set.
 */
namespace launcher
{
    public class CurrentTreatCase
    {
        public string PatientName { get; set; }
        public string DeviceName { get; set; }
        public string Note { get; set; }
        public string TreatDate { get; set; }
        public string WorkspacePath { get; set; }
        public string OutputDataPath { get; set; }
        public int IsNewPatient { get; set; }
        public int Workflow { get; set; }
        public string ToothNumbers { get; set; }
        public string CaseId { get; set; }
        public string PatientId { get; set; }
        public int OemType { get; set; } = -1;
        public string OemOutputPath { get; set; } = "";
    }
}
