/*
 * Checks a file's four version parts against a dotted version string.
 */
using System.Diagnostics;

namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
    internal static class FileVersionInfoExtensions
    {
        public static bool EqualsVersion(this FileVersionInfo in_info, string in_version, string in_versionSplitter = ".")
        {
            var versions = in_version.Split(new[] { in_versionSplitter }, System.StringSplitOptions.None);
            return (
                in_info.FileMajorPart == int.Parse(versions[0])
                && in_info.FileMinorPart == int.Parse(versions[1])
                && in_info.FileBuildPart == int.Parse(versions[2])
                && in_info.FilePrivatePart == int.Parse(versions[3])
                );
        }
    }
}
