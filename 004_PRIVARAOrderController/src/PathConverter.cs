/*
 * Works out where order images live on disk. GetImageFolder builds a Pictures folder under the
 * configured order-data folder, named after the order number taken from a stored relative path, or
 * after a new GUID when no number can be found. DeleteUniqueOrderFolder removes, with all its
 * contents, the directory that holds a given file path. An instance gives each distinct source
 * directory its own numbered subfolder under the folder passed to the constructor. A dictionary
 * remembers each assignment, so files from the same source directory land in the same subfolder.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PRIVARA.OrderController {
    public class PathConverter {
        public static string GetImageFolder(string in_fullPath = "") {
            string result = string.Empty;
            string root_folder = App.Current.AppConfig.OrderDataFolder;

            if (false == string.IsNullOrEmpty(in_fullPath)) {
                // Stored paths are relative, so the search starts at index 2, past ".\", and the
                // order number is the text up to the next backslash, e.g. ".\123\a.jpg" gives "123".
                int pos = in_fullPath.IndexOf("\\", 2);

                if (-1 != pos) {
                    // フル絵付きから、途中の数値（オーダーNoを抜き出して使用する）のため、2文字目から
                    result = Path.Combine(root_folder, in_fullPath.Substring(2, pos - 2), IMAGE_FOLDER);
                }
            }

            if (string.IsNullOrEmpty(result)) {
                // オーダーNoが取得できなえかったので固有の文字列をフォルダ名として使う
                var id = System.Guid.NewGuid();
                result = Path.Combine(root_folder, id.ToString(), IMAGE_FOLDER);
            }

            return result;
        }

        public static void DeleteUniqueOrderFolder(string in_imagePath) {
            // With no separator nothing is deleted; for "D:\data\123\Pictures\a.jpg" the whole
            // "D:\data\123\Pictures" tree is removed.
            int pos = in_imagePath.LastIndexOf(Path.DirectorySeparatorChar);

            if (-1 != pos) {
                string deleteDirectoryName = in_imagePath.Substring(0, pos);

                if (true == Directory.Exists(deleteDirectoryName)) {
                    Directory.Delete(deleteDirectoryName, true);
                }
            }
        }

        private const string IMAGE_FOLDER  = "Pictures";
        private const string FORMAT_SUBFOLDER = "{0}MIVOLIX";   // 例：100MIVOLIX

        private string _imageFolder;
        /// <summary>
        /// Next number to hand out; it only increases, from 100 up to 999.
        /// </summary>
        private int _prefixNo = 100;
        /// <summary>
        /// Maps a source directory to the subfolder name it was given.
        /// </summary>
        private Dictionary<string, string> _folderTable = new Dictionary<string, string>();

        public PathConverter(string in_imageFolder) {
            _imageFolder = in_imageFolder;
        }

        /// <summary>
        /// 指定ファイルの置き場を取得
        /// 100～999ディレクトリあり
        /// 例）100MIVOLIX、101MIVOLIX、・・・
        /// </summary>
        public string GetLocalImagePath(string in_path) {
            string subfolder;
            var folder = Path.GetDirectoryName(in_path);
            var name = Path.GetFileName(in_path);

            // Directories already in the table still resolve after the numbers run out; only new
            // ones get an empty result.
            if (!_folderTable.TryGetValue(folder, out subfolder)) {
                if (1000 > _prefixNo) {
                    // The first new folder gets "100MIVOLIX", the next "101MIVOLIX", and so on.
                    subfolder = string.Format(FORMAT_SUBFOLDER, _prefixNo++);
                    _folderTable.Add(folder, subfolder);

                } else {
                    // 100～999ディレクトリあり（900フォルダある）。
                    // 当然該当フォルダにあるデータは見てくれず、切り詰められる
                    return string.Empty;
                }
            }

            return Path.Combine(_imageFolder, subfolder, name);
        }
    }
}
