/*
 * Represents one tooth in a treatment case, storing each choice as an integer code. The
 * constructor sets every code and id to -1, so an unset value can be told apart from the valid
 * code 0. The static tables turn codes into a set of lowercase labels, separate from the CoreData
 * helper's labels, with -1 reading as "Unknown". PreparationTypeLocal looks up the label without
 * throwing, and ToTooltipString builds short text from it.
 */
using System;
using System.Collections.Generic;

namespace launcher
{
    public class ToothCaseInfo
    {
        public int Id { get; set; }
        public int PatientTrateCaseId { get; set; }
        public int ToothNumber { get; set; }
        public int PreparationType { get; set; }
        public int CrowType { get; set; }
        public int PonticType { get; set; }
        public int InlayType { get; set; }
        public int HealthyType { get; set; }
        public int AntagonistType { get; set; }
        public int MaterialType { get; set; }
        public int ImplantType { get; set; }
        public string ColorType { get; set; }

        /// <summary>
        /// Lists every field as name=value joined by commas, ending with ColorType and no trailing
        /// comma.
        /// </summary>
        public override string ToString()
        {
            return string.Format("id={0},", Id) +
                   string.Format("PatientTrateCaseId={0}, ", PatientTrateCaseId) +
                   string.Format("ToothNumber={0},", ToothNumber) +
                   string.Format("PreparationType={0},", PreparationType) +
                   string.Format("CrowType={0},", CrowType) +
                   string.Format("PonticType={0},", PonticType) +
                   string.Format("InlayType={0},", InlayType) +
                   string.Format("HealthyType={0},", HealthyType) +
                   string.Format("AntagonistType={0},", AntagonistType) +
                   string.Format("MaterialType={0},", MaterialType) +
                   string.Format("ImplantType={0},", ImplantType) +
                   "ColorType=" + ColorType;
        }


        /// <summary>
        /// Uses the same keys, -1 to 4, as the CoreData helper's preparation table, but the labels
        /// differ in case and wording; for example, 3 is "antagonist" here.
        /// </summary>
        public static Dictionary<int, string> preparationTypeStringMap = new Dictionary<int, string>() {
            {-1, "Unknown"},
            {0, "Crown" },
            { 1, "Pontic" },
            { 2, "Inlay" },
            {3, "antagonist" },
            {4, "healthy" },
        };

        public static Dictionary<int, string> crownTypeStringMap = new Dictionary<int, string>() {
            {-1, "Unknown"},
            {0, "crownAnatomic" },
            { 1, "crownCoping" },
            { 2, "crownPressed" },
            { 3, "crownOffset" },
            { 4, "crownProvisional" },
        };

        public static Dictionary<int, string> ponticTypeStringMap = new Dictionary<int, string>() {
            {-1, "Unknown"},
            {0, "anatomicPontic" },
            { 1, "reducedPontic" },
            { 2, "overpressPontic" },
            { 3, "provisionalPontic" },
        };

        public static Dictionary<int, string> inlayTypeStringMap = new Dictionary<int, string>() {
            {-1, "Unknown"},
            {0, "anatomicInlay" },
            { 1, "offsetInlay" },
            { 2, "veneer" },
        };

        /// <summary>
        /// -1 is the unset marker for every integer field; 0 is a real code in each table, so a
        /// default of 0 would read as a real choice.
        /// </summary>
        public ToothCaseInfo()
        {
            Id = -1;
            PatientTrateCaseId = -1;
            ToothNumber = -1;
            PreparationType = -1;
            CrowType = -1;
            PonticType = -1;
            InlayType = -1;
            HealthyType = -1;
            AntagonistType = -1;
            MaterialType = -1;
            ImplantType = -1;
            ColorType = "";
        }

        public string PreparationTypeLocal()
        {
            string ret = "";
            try
            {
                // Codes outside -1 to 4 throw KeyNotFoundException, which is swallowed, so the
                // method returns ""; PreparationType 7 gives "".
                ret = preparationTypeStringMap[PreparationType];
            }
            catch (Exception)
            {
            }
            return ret;
        }

        public string ToTooltipString()
        {
            // ToothNumber 11 with PreparationType 0 gives "11 - Crown - ", ending in the
            // separator.
            return ToothNumber.ToString() + " - " + PreparationTypeLocal() + " - ";
        }
    }
}
