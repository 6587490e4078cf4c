// Stand-in for the hardware licence key and its driver library, which cannot be had here.
// It always answers as when no key is attached: no id, no date, no request file and no update.
using System;

namespace dongle
{
    public static class Dongle
    {
        public static string GetDongleId()
        {
            return "";
        }

        public static string GetDongleInfo()
        {
            return "";
        }

        public static void GetC2VRequestFile(string path)
        {
            throw new InvalidOperationException("No licence key is attached.");
        }

        public static int UpdateV2cLicenseFile(string path)
        {
            return 1;
        }
    }
}
