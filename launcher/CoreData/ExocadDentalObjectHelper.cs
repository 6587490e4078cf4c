/*
 * Translates the integer codes stored on a ToothCaseInfo into fixed text labels through static
 * lookup tables. GetReconstructionType first branches on PreparationType, then indexes the crown,
 * pontic or inlay table with the matching subtype field. The material lookups index their tables
 * directly, so they throw KeyNotFoundException on codes outside -1 to 4. GetPreparationType and
 * GetImplantType fall back to a default label instead.
 */
using launcher;
using System.Collections.Generic;

namespace CoreData
{
    public class ExocadDentalObjectHelper
    {
        /// <summary>
        /// Has the same keys as MaterialNameMapping, so any code one material getter accepts is
        /// accepted by the other; -1, the ToothCaseInfo default, maps to "Healthy".
        /// </summary>
        private static Dictionary<int, string> MaterialMapping = new Dictionary<int, string>()
        {
            {-1, "Healthy" },
            {0, "PMMA" },
            {1, "NP" },
            {2, "NP_L" },
            {3, "COMP" },
            {4, "ZI" },
        };

        private static Dictionary<int, string> MaterialNameMapping = new Dictionary<int, string>()
        {
            {-1, "Healthy" },
            {0, "PMMA" },
            {1, "NP Metal" },
            {2, "NP Metal (Laser)" },
            {3, "Composite" },
            {4, "Zirconia" },
        };

        public static Dictionary<int, string> preparationTypeExoStringMap = new Dictionary<int, string>() {
            {-1, "None"},
            {0, "Crown" },
            { 1, "Pontic" },
            { 2, "Inlay" },
            {3, "Antagonist" },
            {4, "Healthy" },
        };

        public static Dictionary<int, string> crownTypeExoStringMap = new Dictionary<int, string>() {
            {-1, "None"},
            {0, "AnatomicCrown" },
            { 1, "Coping" },
            { 2, "OverpressCrown" },
            { 3, "OffsetCoping" },
            { 4, "ProvisionalCrown" },
        };

        public static Dictionary<int, string> ponticTypeExoStringMap = new Dictionary<int, string>() {
            {-1, "None"},
            {0, "AnatomicPontic" },
            { 1, "ReducedPontic" },
            { 2, "OverpressPontic" },
            { 3, "ProvisionalPontic" },
        };

        public static Dictionary<int, string> inlayTypeExoStringMap = new Dictionary<int, string>() {
            {-1, "None"},
            {0, "AnatomicInlay" },
            { 1, "OffsetInlay" },
            { 2, "Veneer" },
        };

        public static Dictionary<int, string> ImplantTypeMapping = new Dictionary<int, string>()
        {
            {-1, "None" },
            {0, "CustomAbutment" },
            {1, "WithoutAbutment" },
            {2, "SubstructureScan" },
        };

        public static string GetMaterial(ToothCaseInfo toothCaseInfo)
        {
            // Uses the indexer rather than TryGetValue: MaterialType 2 returns "NP_L", while 7
            // throws KeyNotFoundException.
            return MaterialMapping[toothCaseInfo.MaterialType];
        }

        public static string GetMaterialName(ToothCaseInfo toothCaseInfo)
        {
            // Reads the same codes as GetMaterial but returns the longer label, so MaterialType 2
            // gives "NP Metal (Laser)".
            return MaterialNameMapping[toothCaseInfo.MaterialType];
        }

        public static string GetReconstructionType(ToothCaseInfo toothCaseInfo)
        {
            // PreparationType picks which subtype table is read. PreparationType 0 with CrowType 1
            // gives "Coping", and 0 with CrowType -1 gives "None". A subtype missing from its
            // table throws KeyNotFoundException.
            switch (toothCaseInfo.PreparationType)
            {
                case 0:
                    return crownTypeExoStringMap[toothCaseInfo.CrowType];
                case 1:
                    return ponticTypeExoStringMap[toothCaseInfo.PonticType];
                case 2:
                    return inlayTypeExoStringMap[toothCaseInfo.InlayType];
                case 3:
                    return "Antagonist";
                // This label differs from the "Healthy" text that preparationTypeExoStringMap
                // holds for the same code.
                case 4:
                    return "HealthyTooth";
                default:
                    break;
            }


            // Reached for PreparationType -1 and for any code above 4.
            return "Unknown";
        }

        public static string GetPreparationType(ToothCaseInfo toothCaseInfo)
        {
            if (!preparationTypeExoStringMap.TryGetValue(toothCaseInfo.PreparationType, out string ret))
            {
                // Codes missing from the table default to "Crown"; -1 is in the table and yields
                // "None".
                return "Crown";
            }

            return ret;
        }

        public static string GetImplantType(ToothCaseInfo toothCaseInfo)
        {
            if (!ImplantTypeMapping.TryGetValue(toothCaseInfo.ImplantType, out string ret))
            {
                return "None";
            }

            return ret;
        }

        public static string GetAntagonistType(ToothCaseInfo toothCaseInfo)
        {
            // Ignores its argument, so every tooth gets the same label.
            return "MushBite";
        }
    }
}
