/*
 * Supplies fixed key names and fallback values for application preferences. Each s_ field is a key
 * name, and each Default property returns the value to use when that key is absent. Setting.Init
 * pairs several of them, passing a key from here to ReadSetting together with the matching
 * Default. Defaults are returned as strings, numeric ones included, so callers must parse them.
 */
using System;
using System.IO;

namespace launcher
{
    public class Global
    {
        /// <summary>
        /// Rebuilt on every read from the machine-wide common application data folder. The second
        /// Path.Combine part contains a backslash, so the result lies two levels below that folder.
        /// </summary>
        public static string DefaultExportPath
        {
            get
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                return Path.Combine(folder, "Fenlavik 3ds\\data");
            }
        }

        public static string DefaultCachePath
        {
            get
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                return Path.Combine(folder, "Fenlavik 3ds\\cache");
            }
        }

        public static string DefaultExportForamt
        {
            get
            {
                return "0";
            }
        }

        public static string DefaultExportCoordinate
        {
            get
            {
                return "0";
            }
        }

        public static string DefaultLocale
        {
            get
            {
                return "en-us";
            }
        }

        public static string DefaultScanningSound
        {
            get
            {
                return "0";
            }
        }

        public static string DefaultGuidingMesh
        {
            get
            {
                return "1";
            }
        }

        public static string DefaultDataQuality
        {
            get
            {
                return "1";
            }
        }

        public static string DefaultAIFilter
        {
            get
            {
                return "1";
            }
        }

        /// <summary>
        /// A hex color string, which Setting.Init passes through without parsing.
        /// </summary>
        public static string DefaultDataQualityColor
        {
            get
            {
                return "#232B99";
            }
        }

        public static string DefaultPreparationType
        {
            get
            {
                return "0";
            }
        }

        public static string DefaultScanCatalog
        {
            get
            {
                return "0";
            }
        }

        public static string DefaultToothSystem
        {
            get
            {
                return "1";
            }
        }

        /// <summary>
        /// These are preference key names, not values, and the text need not equal the field name:
        /// s_scanningSound is stored under "scanning_sound".
        /// </summary>
        public static string s_export_path = "export_path";
        public static string s_export_mesh_format = "export_mesh_format";
        public static string s_export_mesh_orientation = "export_mesh_orientation";
        public static string s_scanningSound = "scanning_sound";
        public static string s_last_preparation_type = "last_preparation_type";
        public static string s_default_scan_catalog = "default_scan_catalog";
        public static string s_default_tooth_system = "s_default_tooth_system";
        public static string s_guidingMesh = "guiding_mesh";
        public static string s_dataQuality = "data_quality";
        public static string s_aiFilter = "ai_filter";
        public static string s_dataQualityColor = "data_quality_color";

        public static string s_dongle_left_days = "dongle_left_days";

        /// <summary>
        /// Setting.Init reads this key into Setting.s_locale, falling back to DefaultLocale.
        /// </summary>
        public static string s_locale_key = "locale";
    }
}
