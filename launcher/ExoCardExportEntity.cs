/*
 * Describes the XML document that XmlSerializer produces for a treatment. ExoCardExportEntity is
 * the "Treatment" root, holding practice and patient elements and a "Teeth" list of Tooth
 * elements, each with its own "Parameters" list. The attributes fix every element name, so
 * renaming a property leaves the XML unchanged, but changing an attribute argument changes the
 * output. XmlRootAttribute on the nested classes only applies when that class is serialized on its
 * own. Inside Treatment, the XmlElement or XmlArrayItem name on the referencing property wins.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace launcher
{
    [XmlRootAttribute("Practice")]
    public class Practice
    {
        [XmlElement("PracticeId")]
        public int PracticeId { get; set; }

        [XmlElement("PracticeName")]
        public string PracticeName { get; set; }
    }

    [XmlRootAttribute("Patient")]
    public class Patient
    {
        [XmlElement("PatientId")]
        public int PatientId { get; set; }

        [XmlElement("PatientName")]
        public string PatientName { get; set; }

        [XmlElement("PatientFirstName")]
        public string PatientFirstName { get; set; }

        [XmlElement("PatientDateOfBirth")]
        public DateTime PatientDateOfBirth { get; set; }
    }

    /// <summary>
    /// Written as "Parameter" inside a Tooth, because XmlArrayItem on Tooth.Parameters overrides
    /// this root name.
    /// </summary>
    [XmlRootAttribute("Parameters")]
    public class Parameter
    {
        [XmlElement("Type")]
        public string Type { get; set; }

        [XmlElement("Value")]
        public float Value { get; set; }

        [XmlElement("MinValue")]
        public float MinValue { get; set; }

        [XmlElement("MaxValue")]
        public float MaxValue { get; set; }

        [XmlElement("StepSize")]
        public float StepSize { get; set; }
    }

    [XmlRootAttribute("Tooth")]
    public class Tooth
    {
        [XmlElement("Number")]
        public int Number { get; set; }

        [XmlElement("ReconstructionType")]
        public string ReconstructionType { get; set; }

        [XmlElement("MesialConnector")]
        public bool MesialConnector { get; set; }

        /// <summary>
        /// Written as a Parameters wrapper with one Parameter child per entry; a null list writes
        /// no wrapper element.
        /// </summary>
        [XmlArray("Parameters"), XmlArrayItem("Parameter")]
        public List<Parameter> Parameters { get; set; }

        [XmlElement("MaterialName")]
        public string MaterialName { get; set; }

        [XmlElement("Material")]
        public string Material { get; set; }

        [XmlElement("ImplantType")]
        public string ImplantType { get; set; }

        [XmlElement("ScanAbutmentScan")]
        public string ScanAbutmentScan { get; set; }

        [XmlElement("SituScan")]
        public bool SituScan { get; set; }

        [XmlElement("Color")]
        public string Color { get; set; }

        [XmlElement("PreparationType")]
        public string PreparationType { get; set; }
    }

    [XmlRootAttribute("Treatment")]
    public class ExoCardExportEntity
    {
        /// <summary>
        /// XmlSerializer writes DateTime in the xsd:dateTime text form.
        /// </summary>
        [XmlElement("DateTime")]
        public DateTime DateTime { get; set; }

        [XmlElement("TrayNo")]
        public int TrayNo { get; set; }

        [XmlElement("Notes")]
        public string Notes { get; set; }

        [XmlElement("ProjectGUID")]
        public string ProjectGUID { get; set; }

        /// <summary>
        /// Each entry becomes a Tooth child of Teeth. String fields such as Material and
        /// ReconstructionType hold labels of the kind the CoreData helper returns.
        /// </summary>
        [XmlArray("Teeth"), XmlArrayItem("Tooth")]
        public List<Tooth> ToothList { get; set; }

        [XmlElement("Practice")]
        public Practice Practice { get; set; }

        [XmlElement("Patient")]
        public Patient Patient { get; set; }

        [XmlElement("DentalDBBuildDate")]
        public string DentalDBBuildDate { get; set; }

        [XmlElement("DentalDBProductName")]
        public string DentalDBProductName { get; set; }

        [XmlElement("ToothColor")]
        public string ToothColor { get; set; }

        [XmlElement("AntagonistType")]
        public string AntagonistType { get; set; }
    }
}
