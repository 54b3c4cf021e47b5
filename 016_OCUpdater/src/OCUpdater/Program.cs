/*
 * Builds a DBUpdater from application settings and loads its upgrade tasks from appSettings. It
 * returns 0 on success or when no database exists, and 1 when the update fails.
 */
using System;
using System.IO;
using System.Configuration;

namespace OCUpdater
{
    class Program
    {
        public static string SQLFile = "OCUpdater.xml";

        public static string SQLFolder
        {
            get { return Properties.Settings.Default.SQLFolder; }
        }

        public static string DBFile
        {
            get { return Properties.Settings.Default.DBFilePath; }
        }

        public static int UpdateVersion
        {
            get { return Properties.Settings.Default.UpdateVersion; }
        }

        static int Main(string[] args)
        {
            bool result = true;

            // Set the current folder to the program execution directory
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

            // This runs after the directory change, so relative settings and the updater's
            // relative defaults resolve against the executable's folder.
            var target = new DBUpdater(DBFile,Path.Combine(SQLFolder, SQLFile), UpdateVersion);

            foreach (var item in ConfigurationManager.AppSettings.AllKeys)
            {
                var transaction = ConfigurationManager.AppSettings[item];

                int key = 0;
                // Only keys that parse as integers become tasks, e.g. key "2" adds the transaction
                // named by its value for version 2; other keys are ignored.
                if(int.TryParse(item, out key))
                {
                    target.SetTasks(key, transaction);
                }
            }

            var exists = target.ExistsDBFile();
            if (exists)
            {
                result = target.Update();
            }
            else
            {
                PRIVARA.OrderController.Logging.Log.OutputLog("DB not found. Skip Update.");
            }


            if (result)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
    }
}
