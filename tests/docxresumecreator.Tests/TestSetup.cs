using System;
using System.IO;
using System.Runtime.CompilerServices;
using Device;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace docxresumecreator.Tests
{
    /// <summary>
    /// Gives each test run its own data folder before the app's database is first opened.
    /// </summary>
    public static class TestSetup
    {
        public static string DataDir { get; private set; }

        [ModuleInitializer]
        public static void Init()
        {
            DataDir = Path.Combine(Path.GetTempPath(), "dxtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(DataDir, "files"));
            Environment.SetEnvironmentVariable("HOME", Path.Combine(DataDir, "files"));
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Path.Combine(DataDir, "files"));
        }

        /// <summary>
        /// Starts the app on a phone with a new data folder, picks English and returns at the home screen.
        /// </summary>
        public static Phone Home(string name, params string[] installed)
        {
            var phone = Phone.Start(Path.Combine(DataDir, name), installed);
            phone.Run("item 0");
            Assert.StartsWith("activity: MainActivity", phone.Screen);
            return phone;
        }

        /// <summary>
        /// From now on, writing text starting "Full disk" into the table's column fails, as on a full disk.
        /// </summary>
        public static void FailOnFullDisk(string table, string column)
        {
            docxresumecreator.Persistent.DatabaseRepository.CreateCommand(
                $"CREATE TRIGGER IF NOT EXISTS full_{table}_{column} BEFORE INSERT ON {table} WHEN NEW.{column} LIKE 'Full disk%' " +
                "BEGIN SELECT RAISE(ABORT, 'database or disk is full'); END").ExecuteNonQuery();
        }
    }
}
