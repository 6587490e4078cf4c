/*
 * Serialises an export entity with XmlSerializer and parses the text back with LINQ to XML to pin
 * the element names. It checks for a Treatment root, Tooth elements inside Teeth, a nested
 * Parameter entry and a Patient element.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using launcher;
using Xunit;

namespace tests
{
    public class ExportContractTests
    {
        [Fact]
        public void TreatmentSerialisesWithContractElementNames()
        {
            var entity = new ExoCardExportEntity
            {
                Notes = "n",
                ToothList = new List<Tooth>
                {
                    new Tooth { Number = 11, ReconstructionType = "AnatomicCrown", Parameters = new List<Parameter> { new Parameter { Type = "Gap", Value = 0.1f } } },
                    new Tooth { Number = 21, ReconstructionType = "AnatomicPontic" },
                },
                Patient = new Patient { PatientName = "Ana" },
            };

            var writer = new StringWriter();
            new XmlSerializer(typeof(ExoCardExportEntity)).Serialize(writer, entity);
            XElement root = XElement.Parse(writer.ToString());

            Assert.Equal("Treatment", root.Name.LocalName);
            XElement[] teeth = root.Element("Teeth").Elements("Tooth").ToArray();
            Assert.Equal(new[] { "11", "21" }, teeth.Select(t => t.Element("Number").Value));
            Assert.Equal("Gap", teeth[0].Element("Parameters").Element("Parameter").Element("Type").Value);
            // The second tooth never sets Parameters, and XmlSerializer writes no element for a
            // null list, so the element is absent rather than empty.
            Assert.Null(teeth[1].Element("Parameters"));
            Assert.Equal("Ana", root.Element("Patient").Element("PatientName").Value);
        }
    }
}
