/*
 * Takes a patient name and tooth numbers from the command line, stores them through DBManager and
 * prints what it reads back as XML. Each insert's returned id feeds the next row: the patient's Id
 * goes into the case, and the case id goes into every tooth. The export is built from the teeth
 * read back by case id, not from the arguments.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CoreData;
using launcher;

namespace example
{
    /// <summary>
    /// Stores one patient, a treatment case for today and a zirconia crown per tooth number, then
    /// prints the teeth and the case as Treatment XML.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // A name and at least one tooth number are needed; with fewer, the program prints
            // usage and returns before any file is touched.
            if (args.Length < 2)
            {
                Console.WriteLine("usage: example PATIENT_NAME TOOTH_NUMBER [TOOTH_NUMBER ...]");
                return;
            }

            // Setting.Init runs first because the case below takes its tooth system from
            // Setting.s_default_tooth_system, which Init fills.
            Setting.Init();
            DBManager.Instance.Init();

            PatientInfo patient = new PatientInfo { Uuid = Guid.NewGuid(), Name = args[0], Birthday = "", PhoneNumber = "", Address = "", Email = "", Note = "", CreatedAt = DateTime.Now };
            patient.Id = DBManager.Instance.AddPatient(patient);

            PatientTreatCaseInfo treatCase = new PatientTreatCaseInfo { Uuid = Guid.NewGuid(), PatientId = patient.Id, Device = "", DignoseDate = DateTime.Today.ToString("yyyy-MM-dd"),
                WorkspacePath = "", OutputDataPath = "", ToothSystemId = Setting.s_default_tooth_system, Comments = "crowns for " + patient.Name };
            int caseId = (int)DBManager.Instance.AddPatientTrateCase(treatCase);

            for (int i = 1; i < args.Length; i++)
            {
                // PreparationType 0 with CrowType 0 shows as "Crown" in the tooltip, and
                // MaterialType 4 exports as "ZI" and "Zirconia", per the mapping tests. int.Parse
                // throws FormatException for a non-numeric argument.
                DBManager.Instance.AddToothCaseInfo(new ToothCaseInfo { PatientTrateCaseId = caseId, ToothNumber = int.Parse(args[i]), PreparationType = 0, CrowType = 0, MaterialType = 4 });
            }

            ExoCardExportEntity export = new ExoCardExportEntity { DateTime = DateTime.Parse(treatCase.DignoseDate), Notes = treatCase.Comments, ProjectGUID = treatCase.Uuid.ToString(),
                Patient = new Patient { PatientId = patient.Id, PatientName = patient.Name }, ToothList = new List<Tooth>() };
            foreach (ToothCaseInfo tooth in DBManager.Instance.GetToothCasesByTreatCaseId(caseId))
            {
                Console.WriteLine(tooth.ToTooltipString());
                export.ToothList.Add(new Tooth { Number = tooth.ToothNumber, ReconstructionType = ExocadDentalObjectHelper.GetReconstructionType(tooth),
                    PreparationType = ExocadDentalObjectHelper.GetPreparationType(tooth), Material = ExocadDentalObjectHelper.GetMaterial(tooth),
                    MaterialName = ExocadDentalObjectHelper.GetMaterialName(tooth), ImplantType = ExocadDentalObjectHelper.GetImplantType(tooth) });
                // AntagonistType is one field on the whole export, so each tooth overwrites it and
                // the last tooth read decides the value.
                export.AntagonistType = ExocadDentalObjectHelper.GetAntagonistType(tooth);
            }

            new XmlSerializer(typeof(ExoCardExportEntity)).Serialize(Console.Out, export);
            Console.WriteLine();
            Console.WriteLine("database: " + DBManager.Instance.DbPath);
        }
    }
}
