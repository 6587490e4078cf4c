/*
 * Holds case, patient, folder, output path and workflow values, all as strings; the class does no
 * parsing or checking of them.
 */
namespace launcher
{
    public class ExocadInfo
    {
        public string case_id { get; set; }
        public string patient_id { get; set; }
        public string patient_name { get; set; }
        public string is_new_case { get; set; }
        public string work_space_folder { get; set; }
        public string output_folder_3ds { get; set; }
        public string output_path_exocad { get; set; }
        public string work_flow_type { get; set; }
        public string full_parma_string { get; set; }
    }
}
