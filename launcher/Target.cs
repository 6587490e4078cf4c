/*
 * Plain data holders: RegisterInfo keeps a current-use value and two serial numbers, and
 * TargetInfo keeps a name and JSON text.
 */
namespace launcher
{
    public class RegisterInfo
    {
        public int CurrentUsing { get; set; }
        public string Target1SN { get; set; }
        public string Target2SN { get; set; }
    }

    public class TargetInfo
    {
        public string TargetName { get; set; }
        public string JsonInfo { get; set; }
    }
}
