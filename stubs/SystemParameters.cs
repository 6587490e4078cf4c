// Stand-in for WPF's System.Windows.SystemParameters, which does not exist off Windows.
// It is not a screen query: it only holds the primary screen width that Setting.Init reads,
// 1920 unless a test sets another value.
namespace System.Windows
{
    public static class SystemParameters
    {
        public static double PrimaryScreenWidth { get; set; } = 1920.0;
    }
}
