/*
 * Plain property bag of case, patient, folder and workflow values, all held as strings, with no
 * logic or validation of its own.
 */
namespace launcher
{
    public class ClearCaseInfo
    {
        public string patient_id { get; set; }
        public string case_id { get; set; }
        public string is_new_case { get; set; }
        public string work_space_folder { get; set; }
        public string output_folder_3ds { get; set; }
        public string work_flow_type { get; set; }
        public string full_parma_string { get; set; }
    }
}
