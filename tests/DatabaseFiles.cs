using System;
using System.Data.SQLite;
using System.IO;

namespace tests
{
    /// <summary>
    /// The files the library keeps under CommonApplicationData, and plain SQL on the database file.
    /// </summary>
    public static class DatabaseFiles
    {
        public static string DbPath { get { return AppFile("workspace2.0.db"); } }
        public static string PreferencePath { get { return AppFile("preference.ini"); } }

        private static string AppFile(string name)
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            return Path.Combine(folder, "Fenlavik 3ds\\" + name);
        }

        public static void DeleteAll()
        {
            File.Delete(DbPath);
            File.Delete(PreferencePath);
            File.Delete(AppFile("launcher.log"));
        }

        /// <summary>
        /// Runs one statement with its values bound as @p0, @p1, ... and returns the first column
        /// of the first row.
        /// </summary>
        public static object Sql(string text, params object[] values)
        {
            using (var conn = new SQLiteConnection("data source=" + DbPath))
            using (var cmd = new SQLiteCommand(text, conn))
            {
                conn.Open();
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.Add(new SQLiteParameter("@p" + i, values[i]));
                }
                return cmd.ExecuteScalar();
            }
        }
    }
}
