/*
 * Holds, as strings and without validation, a host application name plus one case's identifiers,
 * patient, device, notes, date, paths, mesh format, preparation type and tooth numbers.
 */
namespace launcher
{
    public class ThirdPartySoftwareInfo
    {
        public string HostApp { get; set; }
        public string CaseId { get; set; }
        public string PatientId { get; set; }
        public string PatientName { get; set; }
        public string DeviceName { get; set; }
        public string Notes { get; set; }
        public string TreatDate { get; set; }
        public string WorkspacePath { get; set; }
        public string OutputPath { get; set; }
        public string ExportMeshFormat { get; set; }
        public string PreparationType { get; set; }
        public string ToothNumbers { get; set; }
        public string FullParmaString { get; set; }
    }
}
