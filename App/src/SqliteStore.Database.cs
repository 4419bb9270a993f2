using System.IO;
using Microsoft.Data.Sqlite;

public sealed partial class SqliteStore
{
    private SqliteConnection? connection;

    private string DatabasePath => Path.Combine(rootPath, CacheFileNames[0]);

    private void OpenConnection()
    {
        connection?.Dispose();
        connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = DatabasePath }.ToString());
        connection.Open();
    }

    /// <summary>
    /// One table maps each key to its value; keys match ignoring case, as keyMap does.
    /// </summary>
    private void EnsureSchema()
    {
        using SqliteCommand command = connection!.CreateCommand();
        command.CommandText = "PRAGMA journal_mode=WAL; CREATE TABLE IF NOT EXISTS key_map (key TEXT NOT NULL PRIMARY KEY COLLATE NOCASE, value TEXT NOT NULL);";
        command.ExecuteNonQuery();
    }

    private void LoadIndex()
    {
        lock (syncRoot)
        {
            keyMap.Clear();
            using SqliteCommand command = connection!.CreateCommand();
            command.CommandText = "SELECT key, value FROM key_map;";
            using SqliteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                keyMap[reader.GetString(0)] = reader.GetString(1);
            }
        }
    }

    /// <summary>
    /// A damaged file or one that isn't a database can be rebuilt; other errors can't.
    /// </summary>
    private static bool IsRecoverable(SqliteException ex)
    {
        const int corrupt = 11;
        const int notADatabase = 26;
        return ex.SqliteErrorCode is corrupt or notADatabase;
    }

    /// <summary>
    /// Closes the database and deletes every cache file, so the next open starts empty.
    /// </summary>
    private void ResetStore()
    {
        connection?.Dispose();
        connection = null;
        SqliteConnection.ClearAllPools();
        foreach (string name in CacheFileNames)
        {
            File.Delete(Path.Combine(rootPath, name));
        }

        generation++;
    }
}
