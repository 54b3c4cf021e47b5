// Stand-in for the COM "Scripting.FileSystemObject" (scrrun.dll), which has no package: only the
// members the suite calls, done with System.IO.
using System.IO;

namespace Scripting
{
    public class FileSystemObject
    {
        public void CopyFile(string source, string destination, bool overWriteFiles)
        {
            File.Copy(source, destination, overWriteFiles);
        }

        public void DeleteFolder(string folderSpec, bool force)
        {
            if (force)
            {
                foreach (var file in Directory.GetFiles(folderSpec, "*", SearchOption.AllDirectories))
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                }
            }
            Directory.Delete(folderSpec, true);
        }
    }
}
