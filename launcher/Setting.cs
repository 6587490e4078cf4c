/*
 * Loads and stores application preferences in an ini file under the common application data
 * folder, reading and writing every key in the "APP" section. Init must run first, because it
 * creates the IniFile that UpdateSetting and ReadSetting use. Init then writes a point cloud size
 * chosen from the primary screen width. Finally it copies stored values, or the Global defaults,
 * into the static fields.
 */
using System;
using System.IO;
using System.Windows;

namespace launcher
{
    public class Setting
    {
        public static string s_mesh_point_cloud_size_key = "mesh_point_cloud_size";
        public static int s_scanningSound = 0;
        public static int s_guidingMesh = 0;
        public static int s_dataQuality = 0;
        public static int s_aiFilter = 1;
        public static string s_dataQualityColor = "#232B99";

        public static int s_last_preparation_type = 0;

        public static int s_default_scan_catalog = 0;
        public static int s_default_tooth_system = 0;

        public static string s_locale = "en-us";

        /// <summary>
        /// Null until Init runs, so calling UpdateSetting or ReadSetting earlier throws
        /// NullReferenceException.
        /// </summary>
        private static IniFile iniFile = null;

        public static void Init()
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string filePath = Path.Combine(folder, "Fenlavik 3ds\\preference.ini");
            iniFile = new IniFile(filePath);

            double primaryScreenWidth = SystemParameters.PrimaryScreenWidth;

            // init setting
            //   get point cloud size
            double mesh_point_cloud_size = 5.0;

            // A width of 3840 or more gives 9, above 1920 gives 7, and anything else gives 5. A
            // 2560-pixel screen gets 7, and exactly 1920 gets 5.
            if (primaryScreenWidth >= 3840.0)
            {
                mesh_point_cloud_size = 9.0;
            }
            else if (primaryScreenWidth > 1920.0)
            {
                mesh_point_cloud_size = 7.0;
            }
            else
            {
                mesh_point_cloud_size = 5.0;
            }

            // Written on every Init, replacing any stored value for this key.
            UpdateSetting(s_mesh_point_cloud_size_key, mesh_point_cloud_size.ToString());

            // init app setting 
            s_locale = ReadSetting(Global.s_locale_key, Global.DefaultLocale);
            // int.Parse throws FormatException if the stored text is not an integer; a missing or
            // empty value uses the Global default instead.
            s_scanningSound = int.Parse(ReadSetting(Global.s_scanningSound, Global.DefaultScanningSound));
            s_guidingMesh = int.Parse(ReadSetting(Global.s_guidingMesh, Global.DefaultGuidingMesh));
            s_dataQuality = int.Parse(ReadSetting(Global.s_dataQuality, Global.DefaultDataQuality));
            s_aiFilter = int.Parse(ReadSetting(Global.s_aiFilter, Global.DefaultAIFilter));
            s_dataQualityColor = ReadSetting(Global.s_dataQualityColor, Global.DefaultDataQualityColor);
            s_last_preparation_type = int.Parse(ReadSetting(Global.s_last_preparation_type, Global.DefaultPreparationType));
            s_default_scan_catalog = int.Parse(ReadSetting(Global.s_default_scan_catalog, Global.DefaultScanCatalog));
            s_default_tooth_system = int.Parse(ReadSetting(Global.s_default_tooth_system, Global.DefaultToothSystem));
        }


        public static void UpdateSetting(string key, string value)
        {
            iniFile.Write(key, value, "APP");
        }

        public static string ReadSetting(string key, string defaultValue = null)
        {
            string ret = iniFile.Read(key, "APP");
            // Null and empty both count as missing; when no defaultValue is given, the result is
            // null.
            if (String.IsNullOrEmpty(ret))
            {
                return defaultValue;
            }

            return ret;
        }
    }
}
