/*
 * Groups one case's patient, case record, per-tooth list and tooth-system list into one object;
 * the lists start null.
 */
using System.Collections.Generic;

namespace launcher
{
    public class ExportCaseProfile
    {
        public ExportCaseProfile()
        {
        }

        public PatientInfo patientInfo { get; set; }
        public PatientTreatCaseInfo patientTreatCaseInfo { get; set; }
        public List<ToothCaseInfo> toothCaseInfo { get; set; }
        public List<CoreData.ToothSystemInfo> toothSystemInfo { get; set; }
    }
}
