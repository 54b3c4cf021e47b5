using System;
using System.Linq;
using System.Security;
using System.Configuration;
using System.Data.SQLite;
using System.IO;
using System.Reflection;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace OrderController.Tests
{
    /// <summary>
    /// A database made from the shipped sql/schema.sql in a folder of its own, with the
    /// appSettings (DBFilePath, SQLFolder) that the suite's classes read pointed at it.
    /// </summary>
    public sealed class TestDatabase : IDisposable
    {
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "oc-test-" + Guid.NewGuid().ToString("N"));
        public string DBFile => Path.Combine(Folder, "OrderController.db");

        static TestDatabase()
        {
            // The suite's SQL functions, which System.Data.SQLite otherwise finds only in the
            // assemblies loaded before its first connection.
            SQLiteFunction.RegisterFunction(typeof(PRIVARA.OrderController.DB.TimeStamp));
            SQLiteFunction.RegisterFunction(typeof(PRIVARA.OrderController.DB.IsEnableTrigger));
        }

        public TestDatabase()
        {
            Directory.CreateDirectory(Folder);
            using (var connection = Open())
            using (var command = new SQLiteCommand(File.ReadAllText(Path.Combine(SQLFolder, "schema.sql")), connection))
            {
                command.ExecuteNonQuery();
            }
            UseAppSettings(Folder, ("DBFilePath", DBFile), ("SQLFolder", SQLFolder));
        }

        public static string SQLFolder => Path.Combine(Path.GetDirectoryName(typeof(TestDatabase).Assembly.Location), "sql");

        /// <summary> An accessor on one of the shipped SQL definition files. </summary>
        public static PRIVARA.OrderController.DB.OrderDBAccessor Accessor(string in_file)
        {
            return new PRIVARA.OrderController.DB.OrderDBAccessor { SQLDefFile = Path.Combine(SQLFolder, in_file) };
        }

        public SQLiteConnection Open()
        {
            var connection = new SQLiteConnection("Data Source=" + DBFile);
            connection.Open();
            return connection;
        }

        public object Scalar(string sql, params object[] args)
        {
            using (var connection = Open())
            using (var command = new SQLiteCommand(sql, connection))
            {
                for (int i = 0; i < args.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + (i + 1), args[i]);
                }
                return command.ExecuteScalar();
            }
        }

        public void Run(string sql, params object[] args) => Scalar(sql, args);

        /// <summary>
        /// Points the test host's appSettings, which the classes under test read, at a config file
        /// holding these values (Mono's configuration system keeps the parsed file in "cfg").
        /// </summary>
        public static void UseAppSettings(string folder, params (string Key, string Value)[] settings)
        {
            var file = Path.Combine(folder, "test.config");
            File.WriteAllText(file, "<configuration><appSettings>" + string.Concat(settings.Select(s =>
                string.Format("<add key=\"{0}\" value=\"{1}\" />", s.Key, SecurityElement.Escape(s.Value)))) + "</appSettings></configuration>");
            var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var configuration = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = file }, ConfigurationUserLevel.None);
            system.GetType().GetField("cfg", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(system, configuration);
        }

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
