/*
 * Exercises DBManager.Instance table by table against its real database file under the common
 * application-data folder. Results are checked both through DBManager's own getters and through
 * raw SQL from DatabaseFiles. The constructor deletes the files and runs Init, so every test
 * starts on a freshly created schema, and Dispose deletes the files again. Because the singleton
 * and the files are shared with SettingTests, both classes join one collection that xUnit runs
 * without parallelism.
 */
using System;
using System.Linq;
using CoreData;
using launcher;
using Xunit;

namespace tests
{
    /// <summary>
    /// DisableParallelization stops the classes in this collection from running alongside each
    /// other, since each one deletes and recreates the same files.
    /// </summary>
    [CollectionDefinition("AppFiles", DisableParallelization = true)]
    public class AppFilesCollection
    {
    }

    /// <summary>
    /// Each test starts with the app's own DBManager.Init on a deleted file and deletes the files
    /// when done.
    /// </summary>
    [Collection("AppFiles")]
    public class DBManagerTests : IDisposable
    {
        /// <summary>
        /// The same singleton serves every test and only its file is reset, so each constructor
        /// calls Init again on the new file.
        /// </summary>
        private readonly DBManager db = DBManager.Instance;

        /// <summary>
        /// xUnit builds a new instance per test, so this runs before each one; deleting first means
        /// Init always meets a missing file.
        /// </summary>
        public DBManagerTests()
        {
            DatabaseFiles.DeleteAll();
            db.Init();
        }

        public void Dispose()
        {
            DatabaseFiles.DeleteAll();
        }

        private static string[] Tables()
        {
            // group_concat joins every user table name with commas into one string. The NOT LIKE
            // filter drops SQLite's internal tables, such as sqlite_sequence, which AUTOINCREMENT
            // columns create.
            string list = (string)DatabaseFiles.Sql("SELECT group_concat(name) FROM sqlite_master WHERE type = @p0 AND name NOT LIKE @p1", "table", "sqlite_%");
            string[] names = list.Split(',');
            // An ordinal sort fixes the order, so the result can be compared with a literal array
            // written in that order.
            Array.Sort(names, StringComparer.Ordinal);
            return names;
        }

        private long AddCase(int patientId, string date)
        {
            // Every field except PatientId and the date is fixed, including ToothSystemId 2 and
            // Comments "note", which TreatmentCases reads back.
            return db.AddPatientTrateCase(new PatientTreatCaseInfo
            {
                Uuid = Guid.NewGuid(), PatientId = patientId, Device = "scanner", DignoseDate = date,
                WorkspacePath = "ws", OutputDataPath = "out", PreparationType = 0, ToothSystemId = 2, Comments = "note"
            });
        }

        [Fact]
        public void InitOnNewFileCreatesAllTwelveTables()
        {
            Assert.True(System.IO.File.Exists(db.DbPath));
            // Because the two paths match, DatabaseFiles.DeleteAll and Sql act on the same file as
            // the library.
            Assert.Equal(DatabaseFiles.DbPath, db.DbPath);
            Assert.Equal(new[] { "ClearCaseInfo", "CloudStorageInfo", "ExocadInfo", "FavoritePatientTreatCase", "Patient",
                "PatientTreatCase", "RegisterInfo", "Setting", "TargetInfo", "ThirdPartySwInfo", "ToothCaseInfo", "ToothSystemInfo" }, Tables());
        }

        [Fact]
        public void InitUpgradesOlderFile()
        {
            // The constructor's Init already built the current schema, so the file is removed and
            // older tables are written by hand before Init runs again.
            System.IO.File.Delete(DatabaseFiles.DbPath);
            // This ThirdPartySwInfo has Params in place of ExportMeshFormat and FullParmaString.
            // The row inserted next must come through Init with ExportMeshFormat set to "stl".
            DatabaseFiles.Sql("CREATE TABLE [ThirdPartySwInfo] ([HostApp] NVARCHAR(100) not NULL, [PatientId] NVARCHAR(100) not NULL, " +
                "[CaseId] NVARCHAR(100) not NULL, [PatientName] NVARCHAR(100) NULL, [DeviceName] NVARCHAR(100) NULL, [Notes] VARCHAR(1024) NULL, " +
                "[TreatDate] NVARCHAR(100) NULL, [WorkSpacePath] NVARCHAR(100) NULL, [OutputPath] VARCHAR(1024) NULL, " +
                "[PreparationType] NVARCHAR(100) not NULL, [ToothNumbers] VARCHAR(100) NULL, [Params] VARCHAR(1024) NULL, primary key (HostApp, CaseId, PatientId))");
            DatabaseFiles.Sql("INSERT INTO ThirdPartySwInfo VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11)",
                "host", "p1", "c1", "Ana", "dev", "n", "2020-01-01", "ws", "out", "0", "11", "params");
            // This PatientTreatCase has no ToothSystemId or Comments column. The row gets ID 1
            // because the table is new.
            DatabaseFiles.Sql("CREATE TABLE [PatientTreatCase] ([ID] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, [Uuid] NVARCHAR(50) NULL, " +
                "[PatientId] int(10) NULL, [Device] NVARCHAR(100) NULL, [DignoseDate] VARCHAR(10) NULL, [ToothNumber] VARCHAR(10) NULL, " +
                "[ToothType] VARCHAR(10) NULL, [ToothColor] VARCHAR(10) NULL, [ScanbodyType] VARCHAR(10) NULL, [Manufactor] VARCHAR(10) NULL, " +
                "[WorkspacePath] VARCHAR(1024) NULL, [OutputDataPath] VARCHAR(1024) NULL, [PreparationType] int(10) NULL)");
            DatabaseFiles.Sql("INSERT INTO PatientTreatCase (Uuid, PatientId, Device, DignoseDate, WorkspacePath, OutputDataPath, PreparationType) " +
                "VALUES (@p0, 1, @p1, @p2, @p3, @p4, 0)", Guid.NewGuid().ToString(), "dev", "2020-01-01", "ws", "out");
            // Here the tooth system of case 1 sits in a separate table; after Init, the case is
            // expected to carry this 3 in its own ToothSystemId.
            DatabaseFiles.Sql("CREATE TABLE [ToothSystemInfo] ([ID] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, [PatientTrateCaseId] int(10) NULL, [ToothSystemId] int(10) NULL)");
            DatabaseFiles.Sql("INSERT INTO ToothSystemInfo (PatientTrateCaseId, ToothSystemId) VALUES (1, 3)");

            db.Init();

            Assert.Equal("stl", db.GetThirdpartySwInfo("host", "c1", "p1").Single().ExportMeshFormat);
            PatientTreatCaseInfo treatCase = db.GetPatientTrateCaseById(1);
            Assert.Equal(3, treatCase.ToothSystemId);
            // The added Comments column reads back as an empty string for the upgraded row, not as
            // null.
            Assert.Equal("", treatCase.Comments);
            // The file had three tables, so Init is expected to add nine more to reach twelve.
            Assert.Equal(12, Tables().Length);
        }

        [Fact]
        public void Patients()
        {
            var first = new PatientInfo { Uuid = Guid.NewGuid(), Name = "Ana", Sex = 1, Birthday = "1980-02-03", PhoneNumber = "123",
                Address = "Street 1", Email = "a@b.c", Note = "n", CreatedAt = new DateTime(2024, 1, 1, 8, 0, 0) };
            var second = new PatientInfo { Uuid = Guid.NewGuid(), Name = "Bo", Sex = 0, Birthday = "1990-04-05", PhoneNumber = "456",
                Address = "Street 2", Email = "b@c.d", Note = "m", CreatedAt = new DateTime(2024, 6, 1, 8, 0, 0) };
            first.Id = db.AddPatient(first);
            second.Id = db.AddPatient(second);
            Assert.True(first.Id > 0 && second.Id > first.Id);

            // The patient added second, which also has the later CreatedAt, is listed first.
            Assert.Equal(new[] { "Bo", "Ana" }, db.GetAllPatient().Select(p => p.Name));
            PatientInfo read = db.GetPatientById(first.Id);
            Assert.Equal(first.Uuid, read.Uuid);
            Assert.Equal(first.CreatedAt, read.CreatedAt);
            Assert.Equal("Street 1", read.Address);
            Assert.Equal(second.Id, db.GetPatientByUuid(second.Uuid.ToString()).Id);

            first.Name = "Ana Lima";
            first.Email = "ana@b.c";
            db.EditPatient(first);
            read = db.GetPatientById(first.Id);
            Assert.Equal("Ana Lima", read.Name);
            Assert.Equal("ana@b.c", read.Email);

            // DeletePatient is called once with the object and once with a bare id. Afterwards the
            // list is empty, and a lookup by a deleted id gives null rather than throwing.
            db.DeletePatient(first);
            db.DeletePatient(second.Id);
            Assert.Null(db.GetPatientById(first.Id));
            Assert.Empty(db.GetAllPatient());
        }

        [Fact]
        public void TreatmentCases()
        {
            long older = AddCase(7, "2023-05-01");
            long newer = AddCase(7, "2024-05-01");
            long other = AddCase(8, "2024-01-01");

            // Only patient 7's cases come back, with the later diagnosis date (also the later id)
            // first.
            Assert.Equal(new[] { (int)newer, (int)older }, db.GetPatientTrateCase(7).Select(c => c.Id));
            PatientTreatCaseInfo read = db.GetPatientTrateCaseById((int)older);
            Assert.Equal(7, read.PatientId);
            Assert.Equal("2023-05-01", read.DignoseDate);
            Assert.Equal(2, read.ToothSystemId);
            Assert.Equal("note", read.Comments);
            // The uuid lookup returns a sequence, so Single also checks that exactly one case
            // matches.
            Assert.Equal((int)older, db.GetPatientTrateCaseByUuId(read.Uuid.ToString()).Single().Id);
            Assert.Equal(3, db.GetAllPatientTrateCase().Count);

            db.DeletePatientTrateCase((int)other);
            Assert.Null(db.GetPatientTrateCaseById((int)other));
            // Deleting by patient removes both of patient 7's cases; with the other case already
            // gone, no case is left.
            db.DeletePatientTrateCaseByPatientId(7);
            Assert.Empty(db.GetAllPatientTrateCase());
        }

        [Fact]
        public void TeethOfACase()
        {
            // Only the first tooth's id is kept. The other rows test filtering by case: two teeth
            // on case 5 and one on case 6.
            int id = db.AddToothCaseInfo(new ToothCaseInfo { PatientTrateCaseId = 5, ToothNumber = 11, PreparationType = 0, CrowType = 0, MaterialType = 4, ColorType = "A2" });
            db.AddToothCaseInfo(new ToothCaseInfo { PatientTrateCaseId = 5, ToothNumber = 21, PreparationType = 1, PonticType = 2 });
            db.AddToothCaseInfo(new ToothCaseInfo { PatientTrateCaseId = 6, ToothNumber = 31 });

            ToothCaseInfo tooth = db.GetToothCasesById(id).Single();
            Assert.Equal(11, tooth.ToothNumber);
            Assert.Equal(4, tooth.MaterialType);
            Assert.Equal("A2", tooth.ColorType);
            Assert.Equal(new[] { 11, 21 }, db.GetToothCasesByTreatCaseId(5).Select(t => t.ToothNumber));
            // GetToothIdsByTreatCaseId is expected to give the tooth numbers 11 and 21, not the
            // row ids.
            Assert.Equal(new[] { 11, 21 }, db.GetToothIdsByTreatCaseId(5));

            // Three fields change at once, so the reread checks that EditToothCaseInfo writes each
            // of them, including the text column.
            tooth.PreparationType = 2;
            tooth.InlayType = 1;
            tooth.ColorType = "B1";
            db.EditToothCaseInfo(tooth);
            tooth = db.GetToothCasesById(id).Single();
            Assert.Equal(2, tooth.PreparationType);
            Assert.Equal(1, tooth.InlayType);
            Assert.Equal("B1", tooth.ColorType);

            // Deleting case 5's teeth must leave case 6's single tooth in place.
            db.DeleteToothsByTreatCaseId(5);
            Assert.Empty(db.GetToothCasesByTreatCaseId(5));
            Assert.Single(db.GetToothCasesByTreatCaseId(6));
        }

        [Fact]
        public void ToothSystemOfACase()
        {
            // With no row for the case, the id lookup gives -1, both before any insert and after
            // the delete.
            Assert.Equal(-1, db.GetToothSystemIdByTrateCaseInfoId(4));
            Assert.True(db.AddToothSystemInfo(new ToothSystemInfo { PatientTrateCaseId = 4, ToothSystemId = 2 }) > 0);

            ToothSystemInfo read = db.GetToothSystemInfoByTrateCaseInfoId(4).Single();
            Assert.Equal(4, read.PatientTrateCaseId);
            Assert.Equal(2, read.ToothSystemId);
            Assert.Equal(2, db.GetToothSystemIdByTrateCaseInfoId(4));

            db.DeleteToothSystemInfoByTrateCaseInfoId(4);
            Assert.Empty(db.GetToothSystemInfoByTrateCaseInfoId(4));
            Assert.Equal(-1, db.GetToothSystemIdByTrateCaseInfoId(4));
        }

        [Fact]
        public void Favourites()
        {
            // Favourites are kept by case id alone, and listing returns them in the order they
            // were added.
            Assert.True(db.AddFavoritePatientTreatCase(9) > 0);
            db.AddFavoritePatientTreatCase(10);

            Assert.Equal(new[] { 9, 10 }, db.GetAllFavoritePatientTrateCase());
            Assert.True(db.IsTrateCaseFavorited(9));
            Assert.False(db.IsTrateCaseFavorited(11));

            db.DeleteFavoritePatientTreatCase(9);
            Assert.False(db.IsTrateCaseFavorited(9));
            Assert.Equal(new[] { 10 }, db.GetAllFavoritePatientTrateCase());
        }

        [Fact]
        public void CloudLinks()
        {
            // The url lookup gives an empty string, not null, when the case has no row, both
            // before the insert and after the delete.
            Assert.Equal("", db.GetAzureBlobUrlByTrateCaseInfoId(3));
            Assert.True(db.AddCloudStorageInfo(new CloudStorageInfo { PatientTrateCaseId = 3, AzureBlobUrl = "https://blob/case3" }) > 0);

            Assert.Equal("https://blob/case3", db.GetCloudStorageInfoByTrateCaseInfoId(3).Single().AzureBlobUrl);
            Assert.Equal("https://blob/case3", db.GetAzureBlobUrlByTrateCaseInfoId(3));

            db.DeleteCloudStorageInfoByTrateCaseInfoId(3);
            Assert.Empty(db.GetCloudStorageInfoByTrateCaseInfoId(3));
            Assert.Equal("", db.GetAzureBlobUrlByTrateCaseInfoId(3));
        }

        [Fact]
        public void HandOffRecords()
        {
            var exocad = new ExocadInfo { case_id = "c1", patient_id = "p1", patient_name = "Ana", is_new_case = "1", work_space_folder = "ws",
                output_folder_3ds = "out", output_path_exocad = "exo", work_flow_type = "1", full_parma_string = "first" };
            // A second call with the same case_id and patient_id replaces the row: the reread
            // gives the later full_parma_string and work_flow_type, and Single shows there is
            // still one row.
            Assert.True(db.InsertOrUpadteExocadInfo(exocad));
            exocad.full_parma_string = "second";
            exocad.work_flow_type = "2";
            Assert.True(db.InsertOrUpadteExocadInfo(exocad));
            ExocadInfo read = db.GetExocadInfo("c1", "p1").Single();
            Assert.Equal("second", read.full_parma_string);
            Assert.Equal("2", read.work_flow_type);
            // With work_flow_type null, the call returns false instead of throwing.
            exocad.work_flow_type = null;
            Assert.False(db.InsertOrUpadteExocadInfo(exocad));

            Assert.True(db.InsertOrUpdate3rdPartySWInfo(new ThirdPartySoftwareInfo { HostApp = "host", CaseId = "c1", PatientId = "p1",
                PatientName = "Ana", DeviceName = "dev", Notes = "n", TreatDate = "2024-01-01", WorkspacePath = "ws", OutputPath = "out",
                ExportMeshFormat = "ply", PreparationType = "0", ToothNumbers = "11,21", FullParmaString = "params" }));
            ThirdPartySoftwareInfo third = db.GetThirdpartySwInfo("host", "c1", "p1").Single();
            Assert.Equal("ply", third.ExportMeshFormat);
            Assert.Equal("11,21", third.ToothNumbers);
            Assert.Equal("params", third.FullParmaString);

            Assert.True(db.AddClearCaseInfo(new ClearCaseInfo { patient_id = "p9", case_id = "c9", is_new_case = "1", work_space_folder = "ws",
                output_folder_3ds = "out", work_flow_type = "1", full_parma_string = "params" }));
            // No getter for this table is used, so the stored PatientId is read straight from the
            // column by case id.
            Assert.Equal("p9", DatabaseFiles.Sql("SELECT PatientId FROM ClearCaseInfo WHERE CaseId = @p0", "c9"));
        }

        [Fact]
        public void RegisterAndTargetInfo()
        {
            // The call is expected to return 2, the CurrentUsing value passed in.
            Assert.Equal(2, db.InsertOrUpdateRegisterInfo(new RegisterInfo { CurrentUsing = 2, Target1SN = "SN1", Target2SN = "SN2" }));
            // A second insert with the same CurrentUsing replaces both serials, and a CurrentUsing
            // with no row gives null.
            db.InsertOrUpdateRegisterInfo(new RegisterInfo { CurrentUsing = 2, Target1SN = "SN3", Target2SN = "SN4" });
            RegisterInfo register = db.GetRegisterInfoByCurrentUsing(2);
            Assert.Equal("SN3", register.Target1SN);
            Assert.Equal("SN4", register.Target2SN);
            Assert.Null(db.GetRegisterInfoByCurrentUsing(1));

            // TargetName acts as the key: the second write replaces the JSON, and an unknown name
            // gives null.
            db.InsertOrUpdateTargetInfo(new TargetInfo { TargetName = "T1", JsonInfo = "{\"a\":1}" });
            db.InsertOrUpdateTargetInfo(new TargetInfo { TargetName = "T1", JsonInfo = "{\"a\":2}" });
            Assert.Equal("{\"a\":2}", db.GetTargetInfoByName("T1").JsonInfo);
            Assert.Null(db.GetTargetInfoByName("T2"));
        }

        [Fact]
        public void DatabaseSettings()
        {
            db.UpdateSetting("a", "b");
            // Writing the same name twice leaves one row holding the latest value. count(*) comes
            // back from ExecuteScalar as a long, hence 1L.
            db.UpdateSetting("a", "c");
            Assert.Equal("c", db.ReadSetting("a", "x"));
            Assert.Equal(1L, DatabaseFiles.Sql("SELECT count(*) FROM Setting WHERE Name = @p0", "a"));
            Assert.Equal("x", db.ReadSetting("unknown", "x"));
        }
    }
}
