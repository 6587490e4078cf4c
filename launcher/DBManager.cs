/*
 * Keeps the launcher's local data (patients, treatment cases, teeth, favorites, settings,
 * registration, target and third-party records) in one SQLite file, reached through a single
 * shared DBManager object. Init must run first: it sets DbPath, creates the file and every table
 * with CREATE TABLE IF NOT EXISTS, then adds missing columns and fills empty values in older
 * PatientTreatCase and ThirdPartySwInfo tables. The data methods each open their own connection on
 * DbPath, run one statement, map rows into CoreData objects and dispose the connection, so no
 * connection or transaction spans two calls. Most methods catch every exception, log it through
 * SimpleLogger and return a fallback such as false, 0, -1, null or a partial list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data.SQLite;
using CoreData;

namespace launcher
{
    /// <summary>
    /// Singleton whose only per-object state is DbPath; the table-definition strings held in fields
    /// are fixed text, so all callers sharing Instance see the same file once Init has set the
    /// path.
    /// </summary>
    public class DBManager
    {
        /// <summary>
        /// Private so that the Instance property is the only way to get a DBManager; it sets
        /// nothing, leaving DbPath null until Init or a caller assigns it.
        /// </summary>
        private DBManager()
        {
        }

        /// <summary>
        /// Double-checked locking: the outer null test avoids taking the lock once the object
        /// exists, and the inner test under syncRoot keeps two threads that both saw null from each
        /// building their own DBManager.
        /// </summary>
        public static DBManager Instance {
            get
            {
                // Lock-free fast path: after the first successful creation every later call
                // returns from here with a single read of the volatile field.
                if (instance == null)
                {
                    // Only threads that saw null get this far, and they wait for each other on
                    // syncRoot here.
                    lock (syncRoot)
                    {
                        // Tested again under the lock because another thread may have created and
                        // stored the instance between the outer check and acquiring the lock.
                        if (instance == null)
                        {
                            // Stored while the lock is held; because the field is volatile,
                            // threads reading it on the fast path see either null or this finished
                            // object.
                            instance = new DBManager();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Full path of the database file used by every query: each connection string is "data
        /// source=" plus this value, so it must hold the right path before any table or data method
        /// runs, and Init overwrites whatever a caller set earlier.
        /// </summary>
        public string DbPath { get; set; }

        /// <summary>
        /// Brings the file to the shape the rest of the class reads: tables are created before the
        /// column fixes below, because those fixes count rows in and alter the tables just created.
        /// Each create step returns a bool that Init ignores, so a table that failed to create
        /// shows up only in the log. The RegisterInfo and TargetInfo create methods have no catch,
        /// so an exception there leaves Init early and skips the Setting table and both column
        /// fixes.
        /// </summary>
        public void Init()
        {
            SimpleLogger.Instance.Info("DBManager Init --->");

            // Joins the machine-wide common application data folder with a fixed relative path, so
            // every user account on the machine opens the same database file.
            DbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Fenlavik 3ds\workspace2.0.db");

            // Must come after the DbPath assignment; when the file already exists this leaves its
            // contents alone, and when it does not, it produces an empty file with no tables.
            CreateDatabaseIfNotExist();

            CreatePatientTableIfNotExist();

            CreatePatientCaseTableIfNotExist();

            // The tooth tables are created before the column fixes below, which read
            // ToothSystemInfo when filling PatientTreatCase.ToothSystemId.
            CreateToothCaseInfoTableIfNotExist();
            CreateToothSystemInfoTableIfNotExist();

            CreateFavoritePatientCaseTableIfNotExist();

            CreateCloudStorageInfoTableIfNotExist();

            CreateExocadInfoTableIfNotExist();
            CreateClearCaseInfoTableIfNotExist();

            // ThirdPartySwInfo must exist before the ExportMeshFormat check; on a fresh file its
            // create statement already contains that column, so only files whose table lacks it
            // take the AddColumn path.
            Create3rdPartySwInfoTableIfNotExist();

            CreateRegisterInfoTableIfNotExist();

            CreateTargetInfoTableIfNotExist();

            CreateSettingTableIfNotExist();

            //update table ThirdPartySwInfo, if exportMeshFormat column doesn't exist, add the column
            if (!CheckIfColumnExists("ThirdPartySwInfo", "ExportMeshFormat"))
            {
                // SQLite gives the new column's 'stl' default to rows already in the table, so
                // this branch needs no separate update.
                AddColumn("ThirdPartySwInfo", "ExportMeshFormat", "VARCHAR(100) default 'stl' NULL");
            }
            else if(GetEmptyRecordsFiledNumbers("ThirdPartySwInfo", "ExportMeshFormat") > 0 )
            {
                // Reached only when the column exists and at least one row holds NULL in it; the
                // update then rewrites both NULL and empty-string values to 'stl'. Rows holding
                // only '' do not trigger it, because the count looks for NULL alone, and a failed
                // count also returns 0 and skips it.
                UpdateExportMeshFormatColumn();
            }

            //update table PatientTreatCase, if ToothSystemId column doesn't exist, add the column
            if (!CheckIfColumnExists("PatientTreatCase", "ToothSystemId"))
            {
                // SQLite refuses to add a NOT NULL column without a non-NULL default, which is why
                // both added columns carry one; existing rows read -1 and '' after the ALTER.
                AddColumn("PatientTreatCase", "ToothSystemId", "int(10) default -1 not NULL");
                // Comments is added only together with ToothSystemId; if a table already had
                // Comments but not ToothSystemId, this AddColumn fails, is logged, returns false,
                // and Init carries on.
                AddColumn("PatientTreatCase", "Comments", "VARCHAR(1024) default '' not NULL");

                // The copy is skipped when either table has no rows, or when a count fails, since
                // that also returns 0; with an empty ToothSystemInfo the update's EXISTS filter
                // would match nothing anyway.
                if (GetRecordsNumbers("PatientTreatCase") > 0 && GetRecordsNumbers("ToothSystemInfo") > 0)
                {
                    // Copies each case's ToothSystemId from ToothSystemInfo into the new column
                    // for rows still holding the -1 default.
                    UpdateToothSystemIdFromToothSystemInfoTable();
                }
            }
            else
            {
                // For a table that already has the column, only NULL values start the copy; once
                // it runs, the update's own WHERE clause also picks up rows holding -1.
                if (GetEmptyRecordsFiledNumbers("PatientTreatCase", "ToothSystemId") > 0)
                {
                    UpdateToothSystemIdFromToothSystemInfoTable();
                }
            }

            SimpleLogger.Instance.Info("DBManager Init <---");
        }

        // 创建数据库(如果文件不存在)
        public bool CreateDatabaseIfNotExist()
        {
            // The existence check leaves an existing database file as it is; only a missing file
            // is created, and it stays without tables until the create methods run.
            if (!File.Exists(DbPath))
            {
                SQLiteConnection.CreateFile(DbPath);
            }

            // Always true: a CreateFile failure throws straight to the caller instead of producing
            // false, and Init does not catch it.
            return true;
        }

        //get records numbers from specified table
        public int GetRecordsNumbers(string table_name)
        {
            // Returns the row count of table_name, or 0 when the query fails, for example because
            // the table does not exist, so a result of 0 cannot tell an empty table from a missing
            // one.
            int ret = 0;
            try
            {
                // Each call opens its own connection from DbPath; the using blocks dispose the
                // command and connection even when the query throws, so nothing stays open after
                // the method returns.
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        // The table name is wrapped in single quotes, which SQLite accepts where a
                        // table name is expected; count(*) always yields exactly one row, so the
                        // loop below runs once.
                        cmd.CommandText = "Select count(*) FROM '" + table_name + "'";
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                ret = reader.GetInt32(0);
                            }
                        }

                        // Closes before the using blocks dispose the connection; disposal would
                        // close it anyway, so this repeats work without changing the result.
                        conn.Close();
                    }
                }

                return ret;
            }
            catch (Exception e)
            {
                // Helpers in this part of the class log failures at Info level, while the patient,
                // tooth and case methods further down use Error with an [ERROR] prefix.
                SimpleLogger.Instance.Info(string.Format("GetRecordsNumbers: {0}", e.ToString()));
                return 0;
            }
        }

        /// <summary>
        /// Counts rows of table_name whose field_name is NULL; empty strings and other values are
        /// not counted. Both names go into the SQL text unquoted, so they have to be plain
        /// identifiers. A missing table or column is logged and gives 0, which Init reads as
        /// nothing to fill.
        /// </summary>
        public int GetEmptyRecordsFiledNumbers(string table_name, string field_name)
        {
            int ret = 0;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = "Select count(*) FROM " + table_name + " where " + field_name + " is null";
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                ret = reader.GetInt32(0);
                            }
                        }

                        conn.Close();
                    }
                }

                return ret;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("GetEmptyRecordsFiledNumbers: {0}", e.ToString()));
                return 0;
            }
        }

        public bool CheckIfColumnExists(string tableName, string columnName)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = "PRAGMA table_info(" + tableName + ")";

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            // The ordinal of the name column is looked up once before the loop
                            // instead of on every row.
                            int nameIndex = reader.GetOrdinal("Name");

                            while (reader.Read())
                            {
                                if (reader.GetString(nameIndex).Equals(columnName))
                                {
                                    // The return that follows also leaves the using blocks, which
                                    // dispose the reader, command and connection on this early
                                    // exit.
                                    conn.Close();

                                    return true;
                                }
                            }
                        }
                        conn.Close();
                    }
                }

            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("CheckIfColumnExists: {0}", e.ToString()));
                return false;
            }

            return false;
        }

        /// <summary>
        /// Runs ALTER TABLE ... ADD COLUMN with column_type appended word for word, so the type,
        /// default and NULL clause all come from the caller, as in Init's "VARCHAR(100) default
        /// 'stl' NULL". Adding a column that already exists, or to a missing table, fails, is
        /// logged and returns false; Init calls CheckIfColumnExists first to avoid that.
        /// </summary>
        public bool AddColumn(string tableName, string column_name, string column_type)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = "Alter Table '" + tableName  + "' Add column '" + column_name + "'  " + column_type;
                        cmd.ExecuteNonQuery();

                        conn.Close();
                    }
                }

                return true;

            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("AddColumn: {0}", e.ToString()));

                return false;
            }
        }

        #region Exocad Info

        // 创建Exocad InfoTable
        string createExocadInfoTableQuery = "CREATE TABLE IF NOT EXISTS [ExocadInfo] (\n" +
                                            "[CaseId] NVARCHAR(100) not NULL,\n" +
                                            "[PatientId] NVARCHAR(100) not NULL,\n" +
                                            "[PatientName] NVARCHAR(100) NULL,\n" +
                                            "[IsNewCase] int NULL,\n" +
                                            "[WorkspacePath] VARCHAR(1024) NULL,\n" +
                                            "[Output3dsPath] VARCHAR(1024) NULL,\n" +
                                            "[OutputExocadPath] VARCHAR(1024) NULL,\n" +
                                            "[WorkflowType] int not NULL,\n" +
                                            "[Params] VARCHAR(1024) NULL," +
                                            "primary key (CaseId, PatientId))";  // 以CaseId, PatientId为主键
        /// <summary>
        /// Creates ExocadInfo keyed on the pair CaseId and PatientId, which
        /// InsertOrUpadteExocadInfo relies on to overwrite instead of adding rows; IF NOT EXISTS
        /// means a repeat call has no effect on an existing table and does not add columns to it.
        /// </summary>
        public bool CreateExocadInfoTableIfNotExist()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = createExocadInfoTableQuery;
                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }

                return true;
            }
            catch (Exception e) 
            {
                SimpleLogger.Instance.Info(string.Format("CreateExocadInfoTableIfNotExist: {0}", e.ToString()));
                return false;
            }
        }

        /// <summary>
        /// REPLACE deletes any row with the same CaseId and PatientId and inserts the new one, so
        /// every column is rewritten from exocadInfo and the row gets a fresh rowid. For example,
        /// saving case "A" for patient "P" twice leaves one row holding the second call's values.
        /// </summary>
        public bool InsertOrUpadteExocadInfo(ExocadInfo exocadInfo)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = "REPLACE INTO ExocadInfo (CaseId, PatientId, PatientName, IsNewCase, WorkspacePath, Output3dsPath, OutputExocadPath, WorkflowType, Params) " +
                                          "Values (@CaseId, @PatientId, @PatientName, @IsNewCase, @WorkspacePath, @Output3dsPath, @OutputExocadPath, @WorkflowType, @Params)";
                        // Values are bound as parameters, so paths or parameter strings containing
                        // quotes are stored exactly as given.
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@CaseId", exocadInfo.case_id));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@PatientId", exocadInfo.patient_id));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@PatientName", exocadInfo.patient_name));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@IsNewCase", exocadInfo.is_new_case));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@WorkspacePath", exocadInfo.work_space_folder));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Output3dsPath", exocadInfo.output_folder_3ds));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@OutputExocadPath", exocadInfo.output_path_exocad));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@WorkflowType", exocadInfo.work_flow_type));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Params", exocadInfo.full_parma_string));

                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("InsertOrUpadteExocadInfo: {0}", e.ToString()));
                return false;
            }
        }

        /// <summary>
        /// Filters on the full primary key, so the list has zero or one entry. A null id becomes an
        /// empty string so the query still runs and finds nothing unless a row was stored with an
        /// empty id. On an exception the rows read so far are kept and the list is returned, never
        /// null.
        /// </summary>
        public List<ExocadInfo> GetExocadInfo(string caseId, string patientId)
        {
            List<ExocadInfo> exocadInfoList = new List<ExocadInfo>();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = "Select * FROM ExocadInfo WHERE CaseId=@CaseId and PatientId=@PatientId";
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@CaseId", caseId ?? ""));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@PatientId", patientId ?? ""));
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // PatientName, the three path columns and Params are cast straight
                                // to string, so a NULL in any of them throws and stops reading;
                                // IsNewCase and WorkflowType go through ToString, which turns
                                // integers into text and NULL into an empty string.
                                exocadInfoList.Add(new ExocadInfo
                                {
                                    case_id = (string)reader["CaseId"],
                                    patient_id = (string)reader["PatientId"],
                                    patient_name = (string)reader["PatientName"],
                                    is_new_case = reader["IsNewCase"].ToString(),
                                    work_space_folder = (string)reader["WorkspacePath"],
                                    output_folder_3ds = (string)reader["Output3dsPath"],
                                    output_path_exocad = (string)reader["OutputExocadPath"],
                                    work_flow_type = reader["WorkflowType"].ToString(),
                                    full_parma_string = (string)reader["Params"]
                                });
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("GetExocadInfo: {0}", e.ToString()));
            }

            return exocadInfoList;
        }
        #endregion

        #region Favorite Patient

        // 创建收藏病例 Table
        string createFavoritePatientTrateCaseInfoTableQuery = "CREATE TABLE IF NOT EXISTS [FavoritePatientTreatCase] (\n" +
                                                            "[ID] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,\n" +
                                                            "[PatientTrateCaseId] int NULL\n" +
                                                            ")";
        /// <summary>
        /// FavoritePatientTreatCase puts no uniqueness on PatientTrateCaseId, so the same case can
        /// be stored more than once; its AUTOINCREMENT ID only identifies the favorite row itself.
        /// </summary>
        public bool CreateFavoritePatientCaseTableIfNotExist()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = createFavoritePatientTrateCaseInfoTableQuery;
                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("CreateFavoritePatientCaseTableIfNotExist: {0}", e.ToString()));
                return false;
            }
        }

        /// <summary>
        /// Reads the PatientTrateCaseId of every favorite row, duplicates included. Convert.ToInt32
        /// throws on a NULL id, which ends the read; the ids collected before that row are still
        /// returned.
        /// </summary>
        public List<int> GetAllFavoritePatientTrateCase()
        {
            List<int> results = new List<int>();

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = "Select * FROM FavoritePatientTreatCase";
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Convert.ToInt32 accepts the integer SQLite hands back for the
                                // column and narrows it to int.
                                results.Add(Convert.ToInt32(reader["PatientTrateCaseId"]));
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("GetAllFavoritePatientTrateCase: {0}", e.ToString()));
            }
            return results;
        }

        /// <summary>
        /// Inserts a new favorite row on every call, even for a case already favorited, and returns
        /// that row's ID rather than caseId; -1 means the insert failed.
        /// </summary>
        public int AddFavoritePatientTreatCase(int caseId)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = "INSERT INTO FavoritePatientTreatCase (PatientTrateCaseId) Values (@PatientTrateCaseId)";
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@PatientTrateCaseId", caseId));
                        cmd.ExecuteNonQuery();
                        // LastInsertRowId is read on the same connection right after the insert
                        // and before Close, because SQLite tracks the last inserted rowid per
                        // connection.
                        long ret = conn.LastInsertRowId;

                        conn.Close();

                        // The long rowid is narrowed to int; rowids beyond int.MaxValue do not fit
                        // in the returned value.
                        return (int)ret;
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("AddFavoritePatientTreatCase: {0}", e.ToString()));
            }
            return -1;
        }

        /// <summary>
        /// Deletes every favorite row for caseId, so duplicates added by
        /// AddFavoritePatientTreatCase all go at once. Failures are only logged; the caller gets no
        /// result.
        /// </summary>
        public void DeleteFavoritePatientTreatCase(int caseId)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        // The id is written as a quoted literal such as '7'; the column's integer
                        // affinity makes SQLite compare it as the number 7, so it still matches
                        // stored integers.
                        cmd.CommandText = string.Format("DELETE FROM FavoritePatientTreatCase WHERE PatientTrateCaseId='{0}'", caseId);
                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("DeleteFavoritePatientTreatCase: {0}", e.ToString()));
            }
        }

        /// <summary>
        /// Returns true as soon as a matching row is read; no match and any error both give false.
        /// </summary>
        public bool IsTrateCaseFavorited(int patientTrateCaseId)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = string.Format("Select * FROM FavoritePatientTreatCase WHERE PatientTrateCaseId='{0}'", patientTrateCaseId);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Returning from inside the reader loop skips conn.Close, but the
                                // using blocks still dispose the reader, command and connection.
                                return true;
                            }
                        }
                        conn.Close();
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("IsTrateCaseFavorited: {0}", e.ToString()));
                return false;
            }
        }
        #endregion

        #region Patient
        // 创建Patient Table
        string createPatientTableQuery = "CREATE TABLE IF NOT EXISTS [Patient] (\n" +
                                                            "[ID] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,\n" +
                                                            "[Uuid] NVARCHAR(50)  NULL,\n" +
                                                            "[Name] NVARCHAR(100)  NULL,\n" +
                                                            "[Sex] int  NULL,\n" +
                                                            "[Birthday] NVARCHAR  NULL,\n" +
                                                            "[IsAdult] int NULL,\n" +
                                                            "[PhoneNumber] NVARCHAR(100)  NULL,\n" +
                                                            "[Address] NVARCHAR(100)  NULL,\n" +
                                                            "[Email] NVARCHAR(100)  NULL,\n" +
                                                            "[Note] VARCHAR(1024)  NULL,\n" +
                                                            "[CreatedAt] datetime NULL\n" +
                                                            ")";

        /// <summary>
        /// Creates Patient with an AUTOINCREMENT ID, so ids of deleted patients are never handed
        /// out again. IsAdult is part of the table, but no method in this class reads or writes it.
        /// </summary>
        public bool CreatePatientTableIfNotExist()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = createPatientTableQuery;
                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("CreatePatientTableIfNotExist: {0}", e.ToString()));
                return false;
            }
        }

        /// <summary>
        /// Returns all patients newest first. Every row needs a parsable Uuid, non-NULL text
        /// columns, a non-NULL Sex and a CreatedAt that comes back as a DateTime; one row failing
        /// any cast or Guid.Parse makes the whole call return null instead of a partial list.
        /// </summary>
        public List<PatientInfo> GetAllPatient()
        {
            List<PatientInfo> patientInfoList = new List<PatientInfo>();

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        // Patients with the latest CreatedAt come first; a row with NULL CreatedAt
                        // would sort last, but the DateTime cast below rejects it anyway.
                        cmd.CommandText = "Select * FROM Patient ORDER BY CreatedAt DESC";
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // The same ten-field mapping appears in GetPatientById and
                                // GetPatientByUuid, so a change to the Patient columns has to be
                                // made in all three places.
                                patientInfoList.Add(new PatientInfo
                                {
                                    Id = Convert.ToInt32(reader["Id"]),
                                    Uuid = Guid.Parse((string)(reader["Uuid"])),
                                    Birthday = (string)(reader["Birthday"]),
                                    Name = (string)(reader["Name"]),
                                    Sex = Convert.ToInt32(reader["Sex"]),
                                    Note = (string)(reader["Note"]),
                                    Email = (string)(reader["Email"]),
                                    Address = (string)(reader["Address"]),
                                    PhoneNumber = (string)(reader["PhoneNumber"]),
                                    CreatedAt = (DateTime)(reader["CreatedAt"])
                                });
                            }
                        }
                        conn.Close();
                    }
                }

                return patientInfoList;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("GetAllPatient: {0}", e.ToString()));
                return null;
            }
        }

        /// <summary>
        /// Looks up one patient by primary key and returns null when no row matches or any mapping
        /// step throws.
        /// </summary>
        public PatientInfo GetPatientById(int patientId)
        {
            try
            {
                List < PatientInfo > patientInfoList = new List<PatientInfo>();

                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        // The int becomes a quoted literal such as Id='12'; the ID column's
                        // integer affinity turns '12' into 12 before comparing, so the row is
                        // still found.
                        cmd.CommandText = string.Format("Select * FROM Patient WHERE Id='{0}'", patientId);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                patientInfoList.Add(new PatientInfo
                                {
                                    Id = Convert.ToInt32(reader["Id"]),
                                    Uuid = Guid.Parse((string)(reader["Uuid"])),
                                    Birthday = (string)(reader["Birthday"]),
                                    Name = (string)(reader["Name"]),
                                    Sex = Convert.ToInt32(reader["Sex"]),
                                    Note = (string)(reader["Note"]),
                                    Email = (string)(reader["Email"]),
                                    Address = (string)(reader["Address"]),
                                    PhoneNumber = (string)(reader["PhoneNumber"]),
                                    CreatedAt = (DateTime)(reader["CreatedAt"])
                                });
                            }
                        }
                        conn.Close();
                    }
                }

                // Count is 0 when the id is unknown; since Id is the primary key it cannot exceed
                // 1, so this check amounts to a not-found test.
                if (patientInfoList.Count != 1)
                {
                    return null;
                }

                return patientInfoList[0];
            }
            catch (Exception e)
            {
                // Failures go to the Error log with an [ERROR] prefix and the full exception text.
                SimpleLogger.Instance.Error(string.Format("[ERROR] GetPatientById exception, {0}", e));
                return null;
            }
        }

        /// <summary>
        /// Matches Uuid as text with SQLite's default case-sensitive comparison, so the string has
        /// to be in the same form AddPatient stored through Guid.ToString. Uuid carries no unique
        /// constraint, so two patients sharing a Uuid make this return null, just like no match.
        /// </summary>
        public PatientInfo GetPatientByUuid(string uuid)
        {
            List<PatientInfo> patientInfoList = new List<PatientInfo>();

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = "Select * FROM Patient WHERE Uuid=@Uuid";
                        // A null uuid is bound as an empty string, which no Guid.ToString value
                        // equals, so the result is null.
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Uuid", uuid ?? ""));
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                patientInfoList.Add(new PatientInfo
                                {
                                    Id = Convert.ToInt32(reader["Id"]),
                                    Uuid = Guid.Parse((string)(reader["Uuid"])),
                                    Birthday = (string)(reader["Birthday"]),
                                    Name = (string)(reader["Name"]),
                                    Sex = Convert.ToInt32(reader["Sex"]),
                                    Note = (string)(reader["Note"]),
                                    Email = (string)(reader["Email"]),
                                    Address = (string)(reader["Address"]),
                                    PhoneNumber = (string)(reader["PhoneNumber"]),
                                    CreatedAt = (DateTime)(reader["CreatedAt"])
                                });
                            }
                        }
                        conn.Close();
                    }
                }

                if (patientInfoList.Count != 1)
                {
                    return null;
                }

                return patientInfoList[0];
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] GetPatientByUuid exception, {0}", e));
                return null;
            }
        }

        /// <summary>
        /// Inserts a patient and returns the new ID from LastInsertRowId; 0 signals failure and
        /// cannot be a real ID, because AUTOINCREMENT ids start at 1. patientInfo.Id is not used,
        /// since the database assigns the key.
        /// </summary>
        public int AddPatient(PatientInfo patientInfo)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = "INSERT INTO Patient (Uuid, Name, Sex, Birthday, Note, Email, Address, PhoneNumber, CreatedAt) " +
                                            "Values (@Uuid, @Name, @Sex, @Birthday, @Note, @Email, @Address, @PhoneNumber, @CreatedAt)";
                        // Stored in Guid.ToString form, the same text GetPatientByUuid compares
                        // against and Guid.Parse reads back.
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Uuid", patientInfo.Uuid.ToString()));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Name", patientInfo.Name));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Sex", patientInfo.Sex));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Birthday", patientInfo.Birthday));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Note", patientInfo.Note));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Email", patientInfo.Email));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Address", patientInfo.Address));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@PhoneNumber", patientInfo.PhoneNumber));
                        // CreatedAt comes from the caller; the insert does not stamp the current
                        // time, so the GetAllPatient ordering follows whatever value is passed.
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@CreatedAt", patientInfo.CreatedAt));

                        cmd.ExecuteNonQuery();
                        long ret = conn.LastInsertRowId;

                        conn.Close();

                        return (int)ret;
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] AddPatient exception, {0}", e));
                return 0;
            }
        }

        /// <summary>
        /// Overwrites every editable column of the row whose ID equals patientInfo.Id, CreatedAt
        /// included, so passing a new CreatedAt moves the patient in GetAllPatient's order. An
        /// unknown Id updates nothing and reports nothing.
        /// </summary>
        public void EditPatient(PatientInfo patientInfo)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = "UPDATE Patient SET Name = @Name, "+
                                            "Sex = @Sex, "+
                                            "Birthday=@Birthday, "+
                                            "Note=@Note, "+
                                            "Email=@Email, "+
                                            "Address=@Address, "+
                                            "PhoneNumber=@PhoneNumber, CreatedAt=@CreatedAt "+
                                            "WHERE id = @id";

                        // @id selects the row to change; Uuid has no parameter here, so it never
                        // changes after AddPatient.
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@id", patientInfo.Id));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Name", patientInfo.Name));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Sex", patientInfo.Sex));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Birthday", patientInfo.Birthday));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Note", patientInfo.Note));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Email", patientInfo.Email));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Address", patientInfo.Address));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@PhoneNumber", patientInfo.PhoneNumber));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@CreatedAt", patientInfo.CreatedAt));

                        cmd.ExecuteNonQuery();

                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] EditPatient exception, {0}", e));
            }
        }

        /// <summary>
        /// Removes only the Patient row; that patient's PatientTreatCase rows are removed
        /// separately through DeletePatientTrateCaseByPatientId. Errors are logged and swallowed,
        /// so the caller cannot tell whether the row went.
        /// </summary>
        public void DeletePatient(PatientInfo patientInfo)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = string.Format("DELETE FROM Patient WHERE Id='{0}'", patientInfo.Id);
                        cmd.ExecuteNonQuery();

                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] DeletePatient exception, {0}", e));
            }
        }

        /// <summary>
        /// Same delete as the overload above, keyed on the id alone.
        /// </summary>
        public void DeletePatient(int patientId)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = string.Format("DELETE FROM Patient WHERE Id='{0}'", patientId);
                        cmd.ExecuteNonQuery();

                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] DeletePatient exception, {0}", e));
            }
        }
        #endregion

        #region RegisterInfo
        // 创建RegisterInfo Table
        string createRegisterInfoTableQuery = "CREATE TABLE IF NOT EXISTS [RegisterInfo] (\n" +
                                                            "[CurrentUsing] INTEGER PRIMARY KEY NOT NULL,\n"+
                                                            "[Target1SN] NVARCHAR(10)  NULL,\n" +
                                                            "[Target2SN] NVARCHAR(10)  NULL)";
        /// <summary>
        /// Creates RegisterInfo keyed on CurrentUsing, declared INTEGER PRIMARY KEY so that it is
        /// the rowid itself. This method has no try/catch, so a failure throws into Init.
        /// </summary>
        public bool CreateRegisterInfoTableIfNotExist()
        {
            using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
            {
                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                {
                    conn.Open();
                    cmd.CommandText = createRegisterInfoTableQuery;
                    cmd.ExecuteNonQuery();
                    conn.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the single row for currentUsing, or null when none exists or reading fails; a
        /// NULL in either serial-number column makes its string cast throw, which also ends in
        /// null.
        /// </summary>
        public RegisterInfo GetRegisterInfoByCurrentUsing(int currentUsing)
        {
            try
            {
                List<RegisterInfo> registerInfoList = new List<RegisterInfo>();

                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        // currentUsing is formatted as a quoted literal; the integer affinity of
                        // the key column still lets '1' match the stored 1.
                        cmd.CommandText = string.Format("Select * FROM RegisterInfo WHERE CurrentUsing='{0}'", currentUsing);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                registerInfoList.Add(new RegisterInfo
                                {
                                    CurrentUsing = Convert.ToInt32(reader["CurrentUsing"]),
                                    Target1SN = (string)(reader["Target1SN"]),
                                    Target2SN = (string)(reader["Target2SN"]),
                                });
                            }
                        }
                        conn.Close();
                    }
                }

                if (registerInfoList.Count != 1)
                {
                    return null;
                }

                return registerInfoList[0];
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] GetRegisterInfoByCurrentUsing exception, {0}", e));
                return null;
            }
        }

        /// <summary>
        /// REPLACE keeps one row per CurrentUsing value: an existing row with that key is deleted
        /// and the new one inserted. Since CurrentUsing is the rowid, LastInsertRowId returns that
        /// same value, for example CurrentUsing 2 returns 2. Exceptions are not caught and reach
        /// the caller.
        /// </summary>
        public int InsertOrUpdateRegisterInfo(RegisterInfo registerInfo)
        {
            using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
            {
                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                {
                    conn.Open();
                    cmd.CommandText = "REPLACE INTO RegisterInfo (CurrentUsing, Target1SN, Target2SN) Values (@CurrentUsing, @Target1SN, @Target2SN)";
                    cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@CurrentUsing", registerInfo.CurrentUsing));
                    cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Target1SN", registerInfo.Target1SN));
                    cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Target2SN", registerInfo.Target2SN));
                    cmd.ExecuteNonQuery();
                    long ret = conn.LastInsertRowId;

                    conn.Close();

                    return (int)ret;
                }
            }
        }
        #endregion

        #region Setting
        /// <summary>
        /// Name is the lookup key for UpdateSetting and ReadSetting but has no UNIQUE constraint;
        /// the upsert in UpdateSetting keeps names unique only as long as every write goes through
        /// it.
        /// </summary>
        string createSettingTableQuery = "CREATE TABLE IF NOT EXISTS [Setting] (\n" +
                                                    "[ID] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,\n" +
                                                    "[Name] NVARCHAR(100)  NULL,\n" +
                                                    "[Value] NVARCHAR(500)  NULL\n" +
                                                    ")";

        /// <summary>
        /// Failures here are caught, logged and reported as false, unlike the RegisterInfo and
        /// TargetInfo create methods.
        /// </summary>
        public bool CreateSettingTableIfNotExist()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = createSettingTableQuery;
                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] CreateSettingTableIfNotExist exception, {0}", e));
                return false;
            }
        }

        /// <summary>
        /// Upsert by name: the subquery returns the ID of an existing row called key, so INSERT OR
        /// REPLACE rewrites that row and keeps its ID; when no row has that name the subquery gives
        /// NULL, and a NULL in the AUTOINCREMENT ID makes SQLite assign a new one. For example,
        /// with row (3, 'lang', 'en'), UpdateSetting("lang", "fr") leaves (3, 'lang', 'fr'). Null
        /// key or value is stored as an empty string.
        /// </summary>
        public void UpdateSetting(string key, string value)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = "insert or replace into Setting(ID, Name, Value) values( (select ID from Setting where Name = @Name), @Name, @Value)";
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Name", key ?? ""));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Value", value ?? ""));
                        cmd.ExecuteNonQuery();

                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] UpdateSetting exception, {0}", e));
            }
        }

        /// <summary>
        /// Returns the Value of the first row whose Name equals key, or defaultValue when no row
        /// matches or the read fails. A stored NULL Value makes the cast throw, which is logged and
        /// also gives defaultValue. Because UpdateSetting stores null as "", a setting written as
        /// null reads back as "" rather than defaultValue.
        /// </summary>
        public string ReadSetting(string key, string defaultValue = null)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = "Select * FROM Setting WHERE Name=@Name";
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Name", key ?? ""));
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Returning here, inside the reader loop, skips conn.Close, but
                                // the using blocks still dispose the reader, command and
                                // connection.
                                return (string)(reader["Value"]);
                            }
                        }

                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] ReadSetting exception, {0}", e));
                return defaultValue;
            }

            // Reached only when the query ran and found no row for key.
            return defaultValue;
        }
        #endregion

        #region TargetInfo
        // 创建TargetInfo Table
        string createTargetInfoTableQuery = "CREATE TABLE IF NOT EXISTS [TargetInfo] (\n" +
                                                            "[TargetName] NVARCHAR(10) PRIMARY KEY NOT NULL,\n"+
                                                            "[JsonInfo] NVARCHAR(1024)  NULL)";
        /// <summary>
        /// Has no catch, so an error propagates into Init and stops it before the Setting table and
        /// the column fixes.
        /// </summary>
        public bool CreateTargetInfoTableIfNotExist()
        {
            using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
            {
                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                {
                    conn.Open();
                    cmd.CommandText = createTargetInfoTableQuery;
                    cmd.ExecuteNonQuery();
                    conn.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// TargetName is the primary key, so at most one row matches; null comes back when there is
        /// none, when JsonInfo is NULL and the cast throws, or on any other error. Text is compared
        /// case-sensitively, so names differing only in letter case are separate targets.
        /// </summary>
        public TargetInfo GetTargetInfoByName(string targetName)
        {
            try
            {
                List<TargetInfo> targetInfoList = new List<TargetInfo>();

                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = "Select * FROM TargetInfo WHERE TargetName=@TargetName";
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@TargetName", targetName ?? ""));
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                targetInfoList.Add(new TargetInfo
                                {
                                    TargetName = (string)(reader["TargetName"]),
                                    JsonInfo = (string)(reader["JsonInfo"]),
                                });
                            }
                        }
                        conn.Close();
                    }
                }

                if (targetInfoList.Count != 1)
                {
                    return null;
                }

                return targetInfoList[0];
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] GetTargetInfoByName exception, {0}", e));
                return null;
            }
        }

        /// <summary>
        /// REPLACE removes the row with the same TargetName before inserting, so the new row gets a
        /// new rowid, and that rowid is what this returns; it says nothing about TargetName.
        /// Exceptions are not caught.
        /// </summary>
        public int InsertOrUpdateTargetInfo(TargetInfo targetInfo)
        {
            using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
            {
                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                {
                    conn.Open();
                    cmd.CommandText = "REPLACE INTO TargetInfo (TargetName, JsonInfo) Values (@TargetName, @JsonInfo)";
                    cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@TargetName", targetInfo.TargetName));
                    cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@JsonInfo", targetInfo.JsonInfo));
                    cmd.ExecuteNonQuery();
                    long ret = conn.LastInsertRowId;

                    conn.Close();

                    return (int)ret;
                }
            }
        }
        #endregion

        #region 3rdParty SW Info
        // 创建ThirdPartySwInfo Table
        string create3rdPartySWInfoTableQuery = "CREATE TABLE IF NOT EXISTS [ThirdPartySwInfo] (\n" +
                                            "[HostApp] NVARCHAR(100) not NULL,\n" +
                                            "[PatientId] NVARCHAR(100) not NULL,\n" +
                                            "[CaseId] NVARCHAR(100) not NULL,\n" +
                                            "[PatientName] NVARCHAR(100) NULL,\n" +
                                            "[DeviceName] NVARCHAR(100) NULL,\n" +
                                            "[Notes] VARCHAR(1024) NULL,\n" +
                                            "[TreatDate] NVARCHAR(100) NULL,\n" +
                                            "[WorkSpacePath] NVARCHAR(100) NULL,\n" +
                                            "[OutputPath] VARCHAR(1024) NULL,\n" +
                                            "[ExportMeshFormat] VARCHAR(100) NULL,\n" +
                                            "[PreparationType] NVARCHAR(100) not NULL,\n" +
                                            "[ToothNumbers] VARCHAR(100) NULL,\n" +
                                            "[Params] VARCHAR(1024) NULL," +
                                            "primary key (HostApp, CaseId, PatientId))";  // 以[HostApp]，[CaseId]，[PatientId]为主键

        /// <summary>
        /// ThirdPartySwInfo is keyed on HostApp, CaseId and PatientId together, so one case can
        /// hold a separate row for each host application. Failures are logged and reported as
        /// false.
        /// </summary>
        public bool Create3rdPartySwInfoTableIfNotExist()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = create3rdPartySWInfoTableQuery;
                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("Create3rdPartySwInfoTableIfNotExist: {0}", e.ToString()));
                return false;
            }
        }

        /// <summary>
        /// REPLACE deletes the row with the same HostApp, CaseId and PatientId before inserting, so
        /// all thirteen columns come from thirdPartyInfo and nothing from the earlier row survives.
        /// Returns true on success and false after logging any failure.
        /// </summary>
        public bool InsertOrUpdate3rdPartySWInfo(ThirdPartySoftwareInfo thirdPartyInfo)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = "REPLACE INTO ThirdPartySwInfo (HostApp, PatientId, CaseId, PatientName, DeviceName, Notes, TreatDate, WorkSpacePath, OutputPath, ExportMeshFormat, PreparationType, ToothNumbers, Params) " +
                                          "Values (@HostApp, @PatientId, @CaseId, @PatientName, @DeviceName, @Notes, @TreatDate, @WorkSpacePath, @OutputPath, @ExportMeshFormat, @PreparationType, @ToothNumbers, @Params)";
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@HostApp", thirdPartyInfo.HostApp));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@PatientId", thirdPartyInfo.PatientId));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@CaseId", thirdPartyInfo.CaseId));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@PatientName", thirdPartyInfo.PatientName));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@DeviceName", thirdPartyInfo.DeviceName));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Notes", thirdPartyInfo.Notes));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@TreatDate", thirdPartyInfo.TreatDate));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@WorkSpacePath", thirdPartyInfo.WorkspacePath));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@OutputPath", thirdPartyInfo.OutputPath));
                        // The insert names this column explicitly, so the 'stl' default that
                        // Init's AddColumn supplies does not apply to rows written here.
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ExportMeshFormat", thirdPartyInfo.ExportMeshFormat));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@PreparationType", thirdPartyInfo.PreparationType));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ToothNumbers", thirdPartyInfo.ToothNumbers));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Params", thirdPartyInfo.FullParmaString));

                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("InsertOrUpdate3rdPartySWInfo: {0}", e.ToString()));
                return false;
            }
        }

        /// <summary>
        /// Matches all three key parts, so the list holds at most one row; null arguments become
        /// empty strings so the query still runs. Every text column except DeviceName is cast
        /// directly, so a NULL there stops reading, with the error logged and any rows already read
        /// kept.
        /// </summary>
        public List<ThirdPartySoftwareInfo> GetThirdpartySwInfo(string hostApp, string caseId, string patientId)
        {
            List<ThirdPartySoftwareInfo> thirdPartySwInfoList = new List<ThirdPartySoftwareInfo>();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = "Select * FROM ThirdPartySwInfo WHERE HostApp = @HostApp and CaseId=@CaseId and PatientId=@PatientId";
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@HostApp", hostApp ?? ""));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@CaseId", caseId ?? ""));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@PatientId", patientId ?? ""));
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                thirdPartySwInfoList.Add(new ThirdPartySoftwareInfo
                                {
                                    HostApp = (string)reader["HostApp"],
                                    CaseId = (string)reader["CaseId"],
                                    PatientId = (string)reader["PatientId"],
                                    PatientName = (string)reader["PatientName"],
                                    DeviceName = reader["DeviceName"].ToString(),
                                    Notes = (string)reader["Notes"],
                                    TreatDate = (string)reader["TreatDate"],
                                    WorkspacePath = (string)reader["WorkSpacePath"],
                                    OutputPath = (string)reader["OutputPath"],
                                    ExportMeshFormat = (string)reader["ExportMeshFormat"],
                                    PreparationType = (string)reader["PreparationType"],
                                    ToothNumbers = (string)reader["ToothNumbers"],
                                    FullParmaString = (string)reader["Params"]
                                });
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("GetThirdpartySwInfo: {0}", e.ToString()));
            }

            return thirdPartySwInfoList;
        }

        #endregion

        #region Tooth
        // 创建ToothCaseInfo Table
        string createToothCaseInfoTableQuery = "CREATE TABLE IF NOT EXISTS [ToothCaseInfo] (\n" +
                                                            "[ID] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,\n" +
                                                            "[PatientTrateCaseId] int(10)  NULL,\n" +
                                                            "[ToothNumber] int(100)  NULL,\n" +
                                                            "[PreparationType] int(10)  NULL,\n" +
                                                            "[CrowType] int(10)  NULL,\n" +
                                                            "[PonticType] int(10)  NULL,\n" +
                                                            "[InlayType] int(10)  NULL,\n" +
                                                            "[HealthyType] int(10)  NULL,\n" +
                                                            "[MaterialType] int(10)  NULL,\n" +
                                                            "[ImplantType] int(10)  NULL,\n" +
                                                            "[ColorType] VARCHAR(10)  NULL\n" +
                                                            ")";

        /// <summary>
        /// Rows link to a treatment case only through the PatientTrateCaseId value; there is no
        /// foreign key, so deleting a case leaves its rows here until DeleteToothsByTreatCaseId
        /// removes them.
        /// </summary>
        public bool CreateToothCaseInfoTableIfNotExist()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = createToothCaseInfoTableQuery;
                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("CreateToothCaseInfoTableIfNotExist: {0}", e.ToString()));
                return false;
            }
        }

        /// <summary>
        /// Despite returning a list, this filters on the primary key, so the list has zero or one
        /// entry; null means the read failed, while an empty list means no such Id. Every integer
        /// column goes through Convert.ToInt32, which throws on NULL, so all of them must be
        /// filled.
        /// </summary>
        public List<ToothCaseInfo> GetToothCasesById(int toothCaseInfoId)
        {
            List<ToothCaseInfo> toothCaseInfoList = new List<ToothCaseInfo>();

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        // The Id is formatted as a quoted literal; the INTEGER affinity of ID lets
                        // '5' match the stored 5.
                        cmd.CommandText = string.Format("Select * FROM ToothCaseInfo WHERE Id='{0}'", toothCaseInfoId);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                toothCaseInfoList.Add(new ToothCaseInfo
                                {
                                    Id = Convert.ToInt32(reader["Id"]),
                                    PatientTrateCaseId = Convert.ToInt32(reader["PatientTrateCaseId"]),
                                    ToothNumber = Convert.ToInt32(reader["ToothNumber"]),
                                    PreparationType = Convert.ToInt32(reader["PreparationType"]),
                                    CrowType = Convert.ToInt32(reader["CrowType"]),
                                    PonticType = Convert.ToInt32(reader["PonticType"]),
                                    InlayType = Convert.ToInt32(reader["InlayType"]),
                                    HealthyType = Convert.ToInt32(reader["HealthyType"]),
                                    MaterialType = Convert.ToInt32(reader["MaterialType"]),
                                    ImplantType = Convert.ToInt32(reader["ImplantType"]),
                                    ColorType = (string)(reader["ColorType"])
                                });
                            }
                        }
                        conn.Close();
                    }
                }
                return toothCaseInfoList;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("GetToothCasesById: {0}", e.ToString()));
                return null;
            }
        }

        /// <summary>
        /// Returns all tooth rows stored for one treatment case, or null on failure; it uses the
        /// same column mapping as GetToothCasesById, so the two change together.
        /// </summary>
        public List<ToothCaseInfo> GetToothCasesByTreatCaseId(int patientTrateCaseId)
        {
            List<ToothCaseInfo> toothCaseInfoList = new List<ToothCaseInfo>();

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = string.Format("Select * FROM ToothCaseInfo WHERE PatientTrateCaseId='{0}'", patientTrateCaseId);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                toothCaseInfoList.Add(new ToothCaseInfo
                                {
                                    Id = Convert.ToInt32(reader["Id"]),
                                    PatientTrateCaseId = Convert.ToInt32(reader["PatientTrateCaseId"]),
                                    ToothNumber = Convert.ToInt32(reader["ToothNumber"]),
                                    PreparationType = Convert.ToInt32(reader["PreparationType"]),
                                    CrowType = Convert.ToInt32(reader["CrowType"]),
                                    PonticType = Convert.ToInt32(reader["PonticType"]),
                                    InlayType = Convert.ToInt32(reader["InlayType"]),
                                    HealthyType = Convert.ToInt32(reader["HealthyType"]),
                                    MaterialType = Convert.ToInt32(reader["MaterialType"]),
                                    ImplantType = Convert.ToInt32(reader["ImplantType"]),
                                    ColorType = (string)(reader["ColorType"])
                                });
                            }
                        }
                        conn.Close();
                    }
                }
                return toothCaseInfoList;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] GetToothCasesByTreatCaseId exception, {0}", e));
                return null;
            }
        }

        /// <summary>
        /// Reads only the ToothNumber column, so the result holds tooth numbers, not row ids; a
        /// case with three tooth rows yields three numbers, repeats included. Null means the read
        /// failed.
        /// </summary>
        public List<int> GetToothIdsByTreatCaseId(int patientTrateCaseId)
        {
            List<int> toothNumberList = new List<int>();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = string.Format("Select ToothNumber FROM ToothCaseInfo WHERE PatientTrateCaseId='{0}'", patientTrateCaseId);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                toothNumberList.Add(Convert.ToInt32(reader["ToothNumber"]));
                            }
                        }
                        conn.Close();
                    }
                }
                return toothNumberList;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] GetToothIdsByTreatCaseId exception, {0}", e));
                return null;
            }
        }

        /// <summary>
        /// Deletes every ToothCaseInfo row of the case in one statement; failures are only logged.
        /// </summary>
        public void DeleteToothsByTreatCaseId(int patientTrateCaseId)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = string.Format("Delete FROM ToothCaseInfo WHERE PatientTrateCaseId='{0}'", patientTrateCaseId);
                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] DeleteToothsByTreatCaseId exception, {0}", e));
            }
        }

        /// <summary>
        /// Formats the nine integer fields straight into the VALUES list, such as "4, 11, 1, ...",
        /// and binds only ColorType as a parameter. Returns the new row id, or -1 on failure.
        /// </summary>
        public int AddToothCaseInfo(ToothCaseInfo toothCaseInfo)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = "INSERT INTO ToothCaseInfo (PatientTrateCaseId, ToothNumber, PreparationType, CrowType, "+
                                            "PonticType, InlayType, HealthyType, MaterialType, ImplantType, ColorType) " +
                                            "Values (" +
                                            string.Format("{0}, ", toothCaseInfo.PatientTrateCaseId) +
                                            string.Format("{0}, ", toothCaseInfo.ToothNumber) +
                                            string.Format("{0}, ", toothCaseInfo.PreparationType) +
                                            string.Format("{0}, ", toothCaseInfo.CrowType) +
                                            string.Format("{0}, ", toothCaseInfo.PonticType) +
                                            string.Format("{0}, ", toothCaseInfo.InlayType) +
                                            string.Format("{0}, ", toothCaseInfo.HealthyType) +
                                            string.Format("{0}, ", toothCaseInfo.MaterialType) +
                                            string.Format("{0}, ", toothCaseInfo.ImplantType) +
                                            "@ColorType )";
                        // Null becomes an empty string, so rows written here never hold NULL
                        // ColorType, which the readers' direct string cast would reject.
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ColorType", toothCaseInfo.ColorType ?? ""));

                        cmd.ExecuteNonQuery();
                        long ret = conn.LastInsertRowId;

                        conn.Close();
                        return (int)ret;
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] DeleteToothsByTreatCaseId exception, {0}", e));
                return -1;
            }
        }

        /// <summary>
        /// Rewrites every column of the row whose Id equals toothCaseInfo.Id, PatientTrateCaseId
        /// included, so a row can be moved to another case. The integers are written as quoted
        /// literals such as '3', which the columns' integer affinity stores back as numbers. An Id
        /// that matches nothing changes nothing and reports nothing.
        /// </summary>
        public void EditToothCaseInfo(ToothCaseInfo toothCaseInfo)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = "UPDATE ToothCaseInfo SET " +
                                                string.Format("PatientTrateCaseId='{0}', ", toothCaseInfo.PatientTrateCaseId) +
                                                string.Format("ToothNumber='{0}', ", toothCaseInfo.ToothNumber) +
                                                string.Format("PreparationType='{0}', ", toothCaseInfo.PreparationType) +
                                                string.Format("CrowType='{0}', ", toothCaseInfo.CrowType) +
                                                string.Format("PonticType='{0}', ", toothCaseInfo.PonticType) +
                                                string.Format("InlayType='{0}', ", toothCaseInfo.InlayType) +
                                                string.Format("HealthyType='{0}', ", toothCaseInfo.HealthyType) +
                                                string.Format("MaterialType='{0}', ", toothCaseInfo.MaterialType) +
                                                string.Format("ImplantType='{0}', ", toothCaseInfo.ImplantType) +
                                                "ColorType=@ColorType " +
                                                string.Format("Where id='{0}'",toothCaseInfo.Id);
                        // ColorType is bound with null turned into an empty string, as in
                        // AddToothCaseInfo.
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ColorType", toothCaseInfo.ColorType ?? ""));
                        cmd.ExecuteNonQuery();

                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] EditToothCaseInfo exception, {0}", e));
            }
        }

        //------------Tooth system------------
        // 创建ToothSystemInfoTable Table
        string createToothSystemInfoTableQuery = "CREATE TABLE IF NOT EXISTS [ToothSystemInfo] (\n" +
                                                            "[ID] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,\n" +
                                                            "[PatientTrateCaseId] int(10)  NULL,\n" +
                                                            "[ToothSystemId] int(10)  NULL\n" +
                                                            ")";

        /// <summary>
        /// ToothSystemInfo maps a treatment case to a tooth system id; Init's column fix copies
        /// these values into PatientTreatCase.ToothSystemId for cases still at -1 or NULL.
        /// </summary>
        public bool CreateToothSystemInfoTableIfNotExist()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = createToothSystemInfoTableQuery;
                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] CreateToothSystemInfoTableIfNotExist exception, {0}", e));
                return false;
            }
        }

        /// <summary>
        /// Returns every mapping row for the case; failures give an empty or partial list instead
        /// of the null the tooth readers return.
        /// </summary>
        public List<ToothSystemInfo> GetToothSystemInfoByTrateCaseInfoId(int patientTrateCaseId)
        {
            List<ToothSystemInfo> toothSystemInfoList = new List<ToothSystemInfo>();

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = string.Format("Select * FROM ToothSystemInfo WHERE PatientTrateCaseId='{0}'", patientTrateCaseId);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                toothSystemInfoList.Add(new ToothSystemInfo
                                {
                                    Id = Convert.ToInt32(reader["Id"]),
                                    PatientTrateCaseId = Convert.ToInt32(reader["PatientTrateCaseId"]),
                                    ToothSystemId = Convert.ToInt32(reader["ToothSystemId"])
                                });
                            }
                        }
                        conn.Close();
                    }
                }

            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] GetToothSystemInfoByTrateCaseInfoId exception, {0}", e));
            }

            return toothSystemInfoList;
        }

        /// <summary>
        /// Returns the ToothSystemId of the first row the query yields and ignores any others. -1,
        /// the same value Init uses as the column default, means no row, a failed read, or a NULL
        /// ToothSystemId, since Convert.ToInt32 throws on NULL and the catch returns -1.
        /// </summary>
        public int GetToothSystemIdByTrateCaseInfoId(int patientTrateCaseId)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = string.Format("Select * FROM ToothSystemInfo WHERE PatientTrateCaseId='{0}'", patientTrateCaseId);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                return Convert.ToInt32(reader["ToothSystemId"]);
                            }
                        }
                        conn.Close();
                    }
                }
                return -1;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] GetToothSystemIdByTrateCaseInfoId exception, {0}", e));
                return -1;
            }
        }

        /// <summary>
        /// Removes every mapping row for the case; errors are only logged.
        /// </summary>
        public void DeleteToothSystemInfoByTrateCaseInfoId(int patientTrateCaseId)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = string.Format("Delete FROM ToothSystemInfo WHERE PatientTrateCaseId='{0}'", patientTrateCaseId);
                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }

            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] DeleteToothSystemInfoByTrateCaseInfoId exception, {0}", e));
            }
        }

        /// <summary>
        /// Both integers are written into the SQL text directly; returns the new row id or -1.
        /// Nothing stops a second row for the same case, and GetToothSystemIdByTrateCaseInfoId then
        /// keeps returning whichever row the query yields first.
        /// </summary>
        public int AddToothSystemInfo(ToothSystemInfo toothSystemInfo)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = "INSERT INTO ToothSystemInfo (PatientTrateCaseId, ToothSystemId) " +
                                            "Values (" +
                                            string.Format("{0}, ", toothSystemInfo.PatientTrateCaseId) +
                                            string.Format("{0} ", toothSystemInfo.ToothSystemId) +
                                            ")";
                        cmd.ExecuteNonQuery();
                        long ret = conn.LastInsertRowId;
                        conn.Close();

                        return (int)ret;
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] AddToothSystemInfo exception, {0}", e));
                return -1;
            }
        }
        #endregion

        #region PatientCase

        // 创建诊次Table
        string createPatientTrateCaseInfoTableQuery = "CREATE TABLE IF NOT EXISTS [PatientTreatCase] (\n" +
                                                            "[ID] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,\n" +
                                                            "[Uuid] NVARCHAR(50)  NULL,\n" +
                                                            "[PatientId] int(10)  NULL,\n" +
                                                            "[Device] NVARCHAR(100)  NULL,\n" +
                                                            "[DignoseDate] VARCHAR(10)  NULL,\n" +
                                                            "[ToothNumber] VARCHAR(10)  NULL,\n" +
                                                            "[ToothType] VARCHAR(10)  NULL,\n" +
                                                            "[ToothColor] VARCHAR(10)  NULL,\n" +
                                                            "[ScanbodyType] VARCHAR(10)  NULL,\n" +
                                                            "[Manufactor] VARCHAR(10)  NULL,\n" +
                                                            "[WorkspacePath] VARCHAR(1024)  NULL,\n" +
                                                            "[OutputDataPath] VARCHAR(1024)  NULL,\n" +
                                                            "[PreparationType] int(10) NULL,\n" +
                                                            "[ToothSystemId] int(10)  NULL,\n" +
                                                            "[Comments] VARCHAR(1024) NULL\n" +
                                                            ")";

        /// <summary>
        /// Fresh tables already include ToothSystemId and Comments, so Init's AddColumn branch only
        /// runs for files whose PatientTreatCase table lacks them. ToothNumber, ToothType,
        /// ToothColor, ScanbodyType and Manufactor are never written by AddPatientTrateCase nor
        /// read by any method here, so rows added through this class leave them NULL.
        /// </summary>
        public bool CreatePatientCaseTableIfNotExist()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = createPatientTrateCaseInfoTableQuery;
                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] CreatePatientCaseTableIfNotExist exception, {0}", e));
                return false;
            }
        }

        /// <summary>
        /// Inserts a case and returns the new ID as a long, without narrowing to int, or -1 on
        /// failure; only nine columns are written and the rest stay NULL.
        /// </summary>
        public long AddPatientTrateCase(PatientTreatCaseInfo patientTrateCaseInfo)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = "INSERT INTO PatientTreatCase (Uuid, PatientId, Device, DignoseDate, WorkspacePath, OutputDataPath, PreparationType, ToothSystemId, Comments) " +
                                            "Values (@Uuid, @PatientId, @Device, @DignoseDate, @WorkspacePath, @OutputDataPath, @PreparationType, @ToothSystemId, @Comments)";
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Uuid", patientTrateCaseInfo.Uuid.ToString()));
                        // PatientId is bound as text; the column's integer affinity stores "42" as
                        // the integer 42, so the quoted-literal lookups in GetPatientTrateCase
                        // still match it.
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@PatientId", patientTrateCaseInfo.PatientId.ToString()));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Device", patientTrateCaseInfo.Device));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@DignoseDate", patientTrateCaseInfo.DignoseDate));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@WorkspacePath", patientTrateCaseInfo.WorkspacePath));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@OutputDataPath", patientTrateCaseInfo.OutputDataPath));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@PreparationType", patientTrateCaseInfo.PreparationType));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ToothSystemId", patientTrateCaseInfo.ToothSystemId));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Comments", patientTrateCaseInfo.Comments));

                        cmd.ExecuteNonQuery();
                        long ret = conn.LastInsertRowId;

                        conn.Close();
                        return ret;
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] AddPatientTrateCase exception, {0}", e));
                return -1;
            }
        }

        /// <summary>
        /// Reads every case; the only case reader that tolerates a NULL ToothSystemId, mapped to 1,
        /// or a NULL Comments, mapped to "". A NULL in any other text column, a NULL PatientId or
        /// PreparationType, or an unparsable Uuid still throws, and the whole call returns null.
        /// </summary>
        public List<PatientTreatCaseInfo> GetAllPatientTrateCase()
        {
            List<PatientTreatCaseInfo> patientTreatCaseInfoList = new List<PatientTreatCaseInfo>();

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = "Select * FROM PatientTreatCase";
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                patientTreatCaseInfoList.Add(new PatientTreatCaseInfo
                                {
                                    Id = Convert.ToInt32(reader["Id"]),
                                    Uuid = Guid.Parse((string)(reader["Uuid"])),
                                    PatientId = Convert.ToInt32(reader["PatientId"]),
                                    Device = (string)reader["Device"],
                                    DignoseDate = (string)reader["DignoseDate"],
                                    WorkspacePath = (string)reader["WorkspacePath"],
                                    OutputDataPath = (string)reader["OutputDataPath"],
                                    PreparationType = Convert.ToInt32(reader["PreparationType"]),
                                    ToothSystemId = reader["ToothSystemId"] is DBNull? 1 : Convert.ToInt32(reader["ToothSystemId"]),
                                    Comments = reader["Comments"] is DBNull ? "" : (string)reader["Comments"],
                                });
                            }
                        }
                        conn.Close();
                    }
                }

                return patientTreatCaseInfoList;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] GetAllPatientTrateCase exception, {0}", e));
                return null;
            }
        }

        /// <summary>
        /// Returns one patient's cases with the latest DignoseDate first. date() yields NULL for
        /// text it cannot read as a date, such as an empty string, and SQLite sorts NULL lowest, so
        /// those cases come last. A NULL ToothSystemId or Comments on any row makes the call return
        /// null.
        /// </summary>
        public List<PatientTreatCaseInfo> GetPatientTrateCase(int patientId)
        {
            List<PatientTreatCaseInfo> patientTreatCaseInfoList = new List<PatientTreatCaseInfo>();

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = string.Format("Select * FROM PatientTreatCase WHERE PatientId='{0}' ORDER BY date(DignoseDate) DESC", patientId);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                patientTreatCaseInfoList.Add(new PatientTreatCaseInfo
                                {
                                    Id = Convert.ToInt32(reader["Id"]),
                                    Uuid = Guid.Parse((string)(reader["Uuid"])),
                                    PatientId = Convert.ToInt32(reader["PatientId"]),
                                    Device = (string)reader["Device"],
                                    DignoseDate = (string)reader["DignoseDate"],
                                    WorkspacePath = (string)reader["WorkspacePath"],
                                    OutputDataPath = (string)reader["OutputDataPath"],
                                    PreparationType = Convert.ToInt32(reader["PreparationType"]),
                                    ToothSystemId = Convert.ToInt32(reader["ToothSystemId"]),
                                    Comments = (string)reader["Comments"],
                                });
                            }
                        }
                        conn.Close();
                    }
                }

                return patientTreatCaseInfoList;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] GetPatientTrateCase exception, {0}", e));
                return null;
            }
        }

        /// <summary>
        /// Returns the case with that primary key, or null when there is none or any column fails
        /// to map, including a NULL ToothSystemId or Comments.
        /// </summary>
        public PatientTreatCaseInfo GetPatientTrateCaseById(int caseId)
        {
            List<PatientTreatCaseInfo> patientTreatCaseInfoList = new List<PatientTreatCaseInfo>();

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = string.Format("Select * FROM PatientTreatCase WHERE Id='{0}'", caseId);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                patientTreatCaseInfoList.Add(new PatientTreatCaseInfo
                                {
                                    Id = Convert.ToInt32(reader["Id"]),
                                    Uuid = Guid.Parse((string)(reader["Uuid"])),
                                    PatientId = Convert.ToInt32(reader["PatientId"]),
                                    Device = (string)reader["Device"],
                                    DignoseDate = (string)reader["DignoseDate"],
                                    WorkspacePath = (string)reader["WorkspacePath"],
                                    OutputDataPath = (string)reader["OutputDataPath"],
                                    PreparationType = Convert.ToInt32(reader["PreparationType"]),
                                    ToothSystemId = Convert.ToInt32(reader["ToothSystemId"]),
                                    Comments = (string)reader["Comments"],
                                });
                            }
                        }
                        conn.Close();
                    }
                }

                if (patientTreatCaseInfoList.Count != 1)
                {
                    return null;
                }

                return patientTreatCaseInfoList[0];
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] GetPatientTrateCaseById exception, {0}", e));
                return null;
            }
        }

        /// <summary>
        /// Uuid is not unique in the table, so every case with that exact text is returned; null
        /// input becomes "", and a failed read returns null rather than an empty list.
        /// </summary>
        public List<PatientTreatCaseInfo> GetPatientTrateCaseByUuId(string uuid)
        {
            List<PatientTreatCaseInfo> patientTreatCaseInfoList = new List<PatientTreatCaseInfo>();

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = "Select * FROM PatientTreatCase WHERE Uuid=@Uuid";
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Uuid", uuid ?? ""));
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                patientTreatCaseInfoList.Add(new PatientTreatCaseInfo
                                {
                                    Id = Convert.ToInt32(reader["Id"]),
                                    Uuid = Guid.Parse((string)(reader["Uuid"])),
                                    PatientId = Convert.ToInt32(reader["PatientId"]),
                                    Device = (string)reader["Device"],
                                    DignoseDate = (string)reader["DignoseDate"],
                                    WorkspacePath = (string)reader["WorkspacePath"],
                                    OutputDataPath = (string)reader["OutputDataPath"],
                                    PreparationType = Convert.ToInt32(reader["PreparationType"]),
                                    ToothSystemId = Convert.ToInt32(reader["ToothSystemId"]),
                                    Comments = (string)reader["Comments"],
                                });
                            }
                        }
                        conn.Close();
                    }
                }

                return patientTreatCaseInfoList;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] GetPatientTrateCaseByUuId exception, {0}", e));
                return null;
            }
        }

        //Delete a patient trateCase by id (trateCase id is unique)
        public void DeletePatientTrateCase(int id)
        {
            // Removes only the PatientTreatCase row; its tooth, tooth-system, cloud-storage and
            // favorite rows are keyed on the same id and are deleted by their own methods.
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = string.Format("Delete FROM PatientTreatCase WHERE Id='{0}'", id);
                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }

            }
            catch (Exception e)
            {
                 SimpleLogger.Instance.Error(string.Format("[ERROR] DeletePatientTrateCase exception, {0}", e));
            }
        }

        //Delete multiple patint trate cases by patientId: multiple cases one patient Id
        public void DeletePatientTrateCaseByPatientId(int patientId)
        {
            // Removes every case of the patient in one statement; rows in other tables keyed on
            // those case ids are not touched here.
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = string.Format("DELETE FROM PatientTreatCase WHERE PatientId='{0}'", patientId);
                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] DeletePatientTrateCaseByPatientId exception, {0}", e));
            }
        }
        #endregion

        #region Update ToothSystem Info
        /// <summary>
        /// Copies ToothSystemId from ToothSystemInfo into PatientTreatCase for each case that has a
        /// mapping row and still holds -1 or NULL; other values are kept. With several mapping rows
        /// for one case, the scalar subquery takes the first row it returns. Each updated row also
        /// gets Comments set to '', replacing any text it held. For example, case 5 at -1 with
        /// mapping (5, 2) ends with ToothSystemId 2, while a case without a mapping row stays at
        /// -1.
        /// </summary>
        public void UpdateToothSystemIdFromToothSystemInfoTable()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = "UPDATE patientTreatCase SET ToothSystemId = (SELECT ToothSystemInfo.ToothSystemId from ToothSystemInfo WHERE ToothSystemInfo.PatientTrateCaseId = PatientTreatCase.ID), Comments = '' " +
                                            "WHERE EXISTS (SELECT * FROM ToothSystemInfo WHERE ToothSystemInfo.PatientTrateCaseId = PatientTreatCase.ID) And (ToothSystemId = -1 or ToothSystemId is null)";
                        
                        cmd.ExecuteNonQuery();

                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] UpdateToothSystemIdFromToothSystemInfoTable exception, {0}", e));
            }
        }
        #endregion

        #region Update ExportMeshFormat Column
        /// <summary>
        /// Sets ExportMeshFormat to 'stl' on every ThirdPartySwInfo row where it is NULL or empty;
        /// rows with any other format, such as 'ply', are left alone. Errors are only logged.
        /// </summary>
        public void UpdateExportMeshFormatColumn()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = "UPDATE ThirdPartySwInfo SET ExportMeshFormat = 'stl' WHERE (ExportMeshFormat = '' or ExportMeshFormat is null)";

                        cmd.ExecuteNonQuery();

                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Error(string.Format("[ERROR] UpdateToothSystemIdFromToothSystemInfoTable exception, {0}", e));
            }
        }
        #endregion

        #region Cloud Storage Info
        // 创建CloudStorageInfo Table
        string createCloudStorageInfoTableQuery = "CREATE TABLE IF NOT EXISTS [CloudStorageInfo] (\n" +
                                                            "[ID] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,\n" +
                                                            "[PatientTrateCaseId] int(10)  NULL,\n" +
                                                            "[AzureBlobUrl] NVARCHAR(500)  NULL\n" +
                                                            ")";

        /// <summary>
        /// CloudStorageInfo holds blob URLs per treatment case, with nothing limiting a case to one
        /// row.
        /// </summary>
        public bool CreateCloudStorageInfoTableIfNotExist()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = createCloudStorageInfoTableQuery;
                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("CreateCloudStorageInfoTableIfNotExist: {0}", e.ToString()));
                return false;
            }
        }

        /// <summary>
        /// Returns all URL rows for the case; errors leave an empty or partial list, and a NULL
        /// AzureBlobUrl or PatientTrateCaseId ends the read at that row.
        /// </summary>
        public List<CloudStorageInfo> GetCloudStorageInfoByTrateCaseInfoId(int patientTrateCaseId)
        {
            List<CloudStorageInfo> cloudStorageInfoList = new List<CloudStorageInfo>();

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = string.Format("Select * FROM CloudStorageInfo WHERE PatientTrateCaseId='{0}'", patientTrateCaseId);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                cloudStorageInfoList.Add(new CloudStorageInfo
                                {
                                    Id = Convert.ToInt32(reader["Id"]),
                                    PatientTrateCaseId = Convert.ToInt32(reader["PatientTrateCaseId"]),
                                    AzureBlobUrl = (string)(reader["AzureBlobUrl"])
                                });
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("GetCloudStorageInfoByTrateCaseInfoId: {0}", e.ToString()));
            }

            return cloudStorageInfoList;
        }

        /// <summary>
        /// Looks up the URL for a case through the same query as
        /// GetCloudStorageInfoByTrateCaseInfoId but returns a single string.
        /// </summary>
        public string GetAzureBlobUrlByTrateCaseInfoId(int patientTrateCaseId)
        {
            try
            {
                string azureBlobUrl = string.Empty;

                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = string.Format("Select * FROM CloudStorageInfo WHERE PatientTrateCaseId='{0}'", patientTrateCaseId);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Overwritten on each row, so with several rows for the case the
                                // last one read wins; with none it stays empty, and a NULL URL
                                // throws and the method returns null.
                                azureBlobUrl = (string)(reader["AzureBlobUrl"]);
                            }
                        }
                        conn.Close();

                        // Returned from inside the using blocks, which still dispose the command
                        // and connection.
                        return azureBlobUrl;
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("GetAzureBlobUrlByTrateCaseInfoId: {0}", e.ToString()));
                return null;
            }
        }

        /// <summary>
        /// Deletes all URL rows for the case; errors are only logged.
        /// </summary>
        public void DeleteCloudStorageInfoByTrateCaseInfoId(int patientTrateCaseId)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();

                        cmd.CommandText = string.Format("Delete FROM CloudStorageInfo WHERE PatientTrateCaseId='{0}'", patientTrateCaseId);
                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("DeleteCloudStorageInfoByTrateCaseInfoId: {0}", e.ToString()));
            }
        }

        /// <summary>
        /// PatientTrateCaseId is formatted into the SQL while the URL is a parameter, with null
        /// stored as ""; returns the new row id, or 0 on failure, a value AUTOINCREMENT never
        /// assigns.
        /// </summary>
        public int AddCloudStorageInfo(CloudStorageInfo cloudStorageInfo)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = "INSERT INTO CloudStorageInfo (PatientTrateCaseId, AzureBlobUrl) " +
                                            "Values (" +
                                            string.Format("{0}, ", cloudStorageInfo.PatientTrateCaseId) +
                                            "@AzureBlobUrl)";
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@AzureBlobUrl", cloudStorageInfo.AzureBlobUrl ?? ""));

                        cmd.ExecuteNonQuery();
                        long ret = conn.LastInsertRowId;

                        conn.Close();
                        return (int)ret;
                    }
                }
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("AddCloudStorageInfo: {0}", e.ToString()));
                return 0;
            }
        }
        #endregion

        #region clear case info
        // 创建clear case InfoTable
        string createClearCaseInfoTableQuery = "CREATE TABLE IF NOT EXISTS [ClearCaseInfo] (\n" +
                                            "[ID] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,\n" +
                                            "[PatientId] NVARCHAR(100) not NULL,\n" +
                                            "[CaseId] NVARCHAR(100) not NULL,\n" +
                                            "[IsNewCase] int NULL,\n" +
                                            "[WorkspacePath] VARCHAR(1024) NULL,\n" +
                                            "[OutputPath] VARCHAR(1024) NULL,\n" +
                                            "[WorkflowType] int not NULL,\n" +
                                            "[Params] VARCHAR(1024) NULL)";
        /// <summary>
        /// ClearCaseInfo uses an AUTOINCREMENT ID and no key on PatientId or CaseId, so, unlike
        /// ExocadInfo, the same case can be stored any number of times.
        /// </summary>
        public bool CreateClearCaseInfoTableIfNotExist()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = createClearCaseInfoTableQuery;
                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("CreateClearCaseInfoTableIfNotExist: {0}", e.ToString()));
                return false;
            }
        }

        /// <summary>
        /// Plain INSERT: each call adds a row even for a case already present. Returns true on
        /// success and false after logging any failure.
        /// </summary>
        public bool AddClearCaseInfo(ClearCaseInfo clearCaseInfo)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + DbPath))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        conn.Open();
                        cmd.CommandText = "INSERT INTO ClearCaseInfo (PatientId, CaseId, IsNewCase, WorkspacePath, OutputPath, WorkflowType, Params) " +
                                          "Values (@PatientId, @CaseId, @IsNewCase, @WorkspacePath, @OutputPath, @WorkflowType, @Params)";
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@PatientId", clearCaseInfo.patient_id));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@CaseId", clearCaseInfo.case_id));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@IsNewCase", clearCaseInfo.is_new_case));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@WorkspacePath", clearCaseInfo.work_space_folder));
                        // The table's OutputPath column is filled from output_folder_3ds; the
                        // object's field names differ from the column names.
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@OutputPath", clearCaseInfo.output_folder_3ds));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@WorkflowType", clearCaseInfo.work_flow_type));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Params", clearCaseInfo.full_parma_string));

                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                SimpleLogger.Instance.Info(string.Format("AddClearCaseInfo: {0}", e.ToString()));
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Declared volatile so that a thread reading instance outside the lock in the Instance
        /// getter sees either null or a fully constructed DBManager.
        /// </summary>
        private static volatile DBManager instance;
        /// <summary>
        /// Lock object used only by the Instance getter; being private and static, no outside code
        /// can lock on it.
        /// </summary>
        private static object syncRoot = new Object();
    }
}
