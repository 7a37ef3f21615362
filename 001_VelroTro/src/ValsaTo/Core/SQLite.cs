using System;
using System.IO;
using Microsoft.Data.Sqlite;
using VelroTro;

namespace ValsaTo.Core
{
    /// <summary>
    /// Compacts the SQLite databases of the browsers (Microsoft.Data.Sqlite on the system's libsqlite3).
    /// </summary>
    public static class SQLite
    {
        /// <summary>
        /// Analyze records the database for the report; Clean runs VACUUM on it unless the user
        /// kept it there. A missing file is skipped, and one that is not a database is logged.
        /// </summary>
        public static void Vacuum(string path)
        {
            if (!File.Exists(path)) return;

            if (Modify.CleanState != CleaningState.Clean)
            {
                Stats.DatabaseWork.PathsForQueries.Add(path);
                return;
            }

            if (Stats.DatabaseWork.DbItemsUserChoosesToSave.Contains(path)) return;

            try
            {
                // SQLite opens the file itself, past Mono's mapping of Windows paths.
                var builder = new SqliteConnectionStringBuilder { DataSource = path.Replace('\\', Path.DirectorySeparatorChar), Mode = SqliteOpenMode.ReadWrite, Pooling = false };
                using (var connection = new SqliteConnection(builder.ToString()))
                using (var command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandText = "VACUUM";
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Helper.Log.Error(path, e);
            }
        }
    }
}
