/*
 * Writes tab-separated log lines both to a per-day file and to Trace, and can prune older log
 * files. The static Log class reads the log folder from app settings when first used, normalizes
 * and creates that folder, and hands a file path to a LogWriter. Each OutputLog overload ends in
 * the string overload, which filters Debug entries, formats one line and sends it to the writer.
 * LogWriter opens its file lazily on the first write and serializes all writes behind a lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace PRIVARA.OrderController.Logging
{
    public static class Log
    {
        /// <summary>
        /// Field initializers run before this body, so _logWriter already exists here. APP_NAME
        /// must be set before LogFolderPath, because the setter builds the file name from it.
        /// </summary>
        static Log()
        {
            Assembly asm = Assembly.GetEntryAssembly();

            APP_NAME = Path.GetFileNameWithoutExtension( asm.Location );

            LogFolderPath = ConfigurationManager.AppSettings[ AppSettingsName ];
            
            // The entry assembly's full name becomes the first line of each run's output, with no
            // level or time fields.
            _logWriter.Write( asm.FullName );
            Trace.WriteLine( asm.FullName );
            
            IsDebugLogEnabled = false;
        }

        public static string LogFilePath
        {
            get { return _logWriter.LogFilePath; }
        }

        public static string LogFolderPath
        {
            get { return _logFolderPath; }
            // Setting the folder also picks the file name. The date stamp is fixed at this moment,
            // so a process that runs past midnight keeps writing to the same file. An empty value
            // leaves the file path empty, and file output then stops.
            set
            {
                _logFolderPath = GetFolderPath( value );
                if ( !string.IsNullOrEmpty( _logFolderPath ) == true )
                {
                    if ( Directory.Exists( _logFolderPath ) == false )
                    {
                        Directory.CreateDirectory( _logFolderPath );
                    }
                }

                _logWriter.LogFilePath = CreateFilePath( _logFolderPath );
            }
        }

        public static bool IsDebugLogEnabled { set; get; }


        /// <summary>
        /// Null or empty input gives an empty string. For example, "%TEMP%\logs\" loses its
        /// trailing separator, has TEMP expanded, and is then made absolute.
        /// </summary>
        private static string GetFolderPath( string in_path )
        {
            string path = string.Empty;

            if ( !string.IsNullOrEmpty( in_path ) == true )
            {
                string temp = string.Empty;
                
                temp = in_path.TrimEnd( Path.DirectorySeparatorChar );
                temp = Environment.ExpandEnvironmentVariables( temp );
                
                path = Path.GetFullPath( temp );
            }
            return path;
        }

        /// <summary>
        /// Builds "&lt;app&gt;_&lt;yyyyMMdd&gt;.log" inside the folder, or returns empty when the
        /// folder is empty.
        /// </summary>
        private static string CreateFilePath( string in_folder )
        {
            string path = string.Empty;

            if ( !string.IsNullOrEmpty( in_folder ) == true )
            {
                string name = string.Format( FileNameFormat, APP_NAME, DateTime.Now.ToString( DateTimeFormat ) );

                path = string.Join( Path.DirectorySeparatorChar.ToString(), in_folder, name );
            }
            return path;
        }

        public static void OutputLog(  LogLevel in_level, string in_message,
                                       [System.Runtime.CompilerServices.CallerFilePath] string in_path = "",
                                       [System.Runtime.CompilerServices.CallerLineNumber] int   in_line = 0 )
        {
            // Debug entries are dropped unless they are switched on. The other levels always pass.
            if ( ( LogLevel.Debug == in_level ) && ( false == IsDebugLogEnabled ) )
            {
                return;
            }
            // Fields in order are level code, time with milliseconds, process id, managed thread
            // id, "file(line)" of the caller, and the message. The lookup in LevelString covers
            // every LogLevel value, because each alias shares a value with one of the four base
            // members.
            string log_str =    string.Format( "{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                                               LevelString[ in_level ],
                                               DateTime.Now.ToString( "HH:mm:ss.fff" ),
                                               Process.GetCurrentProcess().Id,
                                               Thread.CurrentThread.ManagedThreadId,
                                               string.Format( "{0}({1})", Path.GetFileName( in_path ), in_line ),
                                               in_message );
            
            _logWriter.Write( log_str );
            Trace.WriteLine( log_str );
        }

        public static void OutputLog(  LogLevel in_level, object in_value,
                                       [System.Runtime.CompilerServices.CallerFilePath] string in_path = "",
                                       [System.Runtime.CompilerServices.CallerLineNumber] int   in_line = 0 )
        {
            // This calls ToString, so a null value throws instead of being logged.
            OutputLog( in_level, in_value.ToString(), in_path, in_line );
        }

        public static void OutputLog(  LogLevel in_level, string in_format, object[] in_args,
                                       [System.Runtime.CompilerServices.CallerFilePath] string in_path = "",
                                       [System.Runtime.CompilerServices.CallerLineNumber] int   in_line = 0 )
        {
            OutputLog( in_level, string.Format( in_format, in_args ), in_path, in_line );
        }

        /// <summary>
        /// A params array cannot be followed by the caller-info parameters, so these overloads log
        /// "---(0)" as the source location instead.
        /// </summary>
        public static void OutputLog( LogLevel in_level, string in_format, params object[] in_args )
        {
            OutputLog( in_level, string.Format( in_format, in_args ), "---", 0 );
        }

        public static void OutputLog(  object in_value,
                                       [System.Runtime.CompilerServices.CallerFilePath] string in_path = "",
                                       [System.Runtime.CompilerServices.CallerLineNumber] int   in_line = 0 )
        {
            OutputLog( LogLevel.Info, in_value.ToString(), in_path, in_line );
        }

        public static void OutputLog( string in_format, params object[] in_args )
        {
            OutputLog( LogLevel.Info, string.Format( in_format, in_args ), "---", 0 );
        }

        /// <summary>
        /// 指定した数より多く存在するログファイルを,古いものから削除する。
        /// </summary>
        /// <param name="in_keepFileCount"> 残しておく数を指定する </param>
        public static void DeleteLogFiles( uint in_keepFileCount = 30 )
        {
            if ( Directory.Exists( LogFolderPath ) )
            {
                // "*" in place of the date matches every log file of this application in the
                // folder.
                string pattern = string.Format( FileNameFormat, APP_NAME, "*" );

                string[] file_path_list = Directory.GetFiles( LogFolderPath, pattern );
                
                if ( in_keepFileCount < file_path_list.Length )
                {
                    // Sorts newest first by last write time, so the files to keep sit at the
                    // front.
                    System.Array.Sort( file_path_list, ( string x, string y ) => 
                        (File.GetLastWriteTimeUtc( y )).CompareTo( File.GetLastWriteTimeUtc( x )));

                    // With the default keep count of 30 and 35 files, indices 30 to 34 are
                    // deleted, which are the five oldest files. When the count does not exceed the
                    // keep count, nothing is deleted.
                    for ( uint i = in_keepFileCount; i < file_path_list.Length; i++ )
                    {
                        try
                        {
                            File.Delete( file_path_list[ i ] );
                        }
                        catch ( Exception e )
                        {
                            // A failed delete is logged as an error and the loop goes on with the
                            // next file.
                            Log.OutputLog( LogLevel.Error, e );
                        }
                    }
                }
            }
        }

        private const string AppSettingsName = "LogFolderPath";

        private const string FileNameFormat  = "{0}_{1}.log";
        private const string DateTimeFormat  = "yyyyMMdd";

        private static readonly string APP_NAME = string.Empty;

        private static readonly IDictionary<LogLevel, string> LevelString
            = new Dictionary<LogLevel, string>() {
                { LogLevel.Info,  "INF" },
                { LogLevel.Error, "ERR" },
                { LogLevel.Trace, "TRC" },
                { LogLevel.Debug, "DBG" },
            };

        private static LogWriter _logWriter = new LogWriter();

        private static string _logFolderPath = string.Empty;
    }

    /// <summary>
    /// Each alias after the four base members equals one of them, so it shares that member's
    /// filtering and label.
    /// </summary>
    public enum LogLevel
    {
        Info,
        Error,
        Trace,
        Debug,

        // Names the other parts use for the same levels.
        Information = Info,
        Normal = Info,
        WARN = Info,
        Warn = Info,
        ERROR = Error,
        LOG_LEVEL_FAIL = Error,
        Verbose = Trace,
        DEBUG = Debug,
        DebugPoint = Debug,
    }

    /// <summary>
    /// Holds the current log file path and opens the listener for it only when a line is written.
    /// </summary>
    class LogWriter
    {
        private string _logFilePath = string.Empty;

        private TextWriterTraceListener _logWriter = null;

        public string LogFilePath
        {
            get { return _logFilePath; }
            set
            {
                // Closing the listener here makes the next Write open the new path.
                if ( _logWriter != null )
                {
                    lock ( _lock )
                    {
                        _logWriter.Close();
                        _logWriter = null;
                    }
                }
                _logFilePath = value;
            }
        }

        public void Write( string in_log )
        {
            lock ( _lock )
            {
                // With an empty path no listener is created, and the line is then only sent to
                // Trace by the caller.
                if ( ( _logWriter == null )
                    && ( string.IsNullOrEmpty( LogFilePath ) == false ) )
                {
                    _logWriter = new TextWriterTraceListener( LogFilePath );
                }

                if  ( _logWriter != null )
                {
                    _logWriter.WriteLine( in_log );
                    // Flushing after every line keeps the file current if the process ends without
                    // closing the listener.
                    _logWriter.Flush();
                }
            }
        }

        /// <summary>
        /// The lock is static, so it is shared by every LogWriter instance and not only this one.
        /// </summary>
        private static object _lock = new object();
    }
}
