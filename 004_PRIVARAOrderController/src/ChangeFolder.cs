/*
 * DoChange renames a folder by changing its last path segment: for FINISH every 'o' becomes 'e',
 * and for ERROR every 'o' becomes 'q'. Any other mode is left alone. If the rename throws, the
 * folder is recorded as failed. IsFailedPath matches a path against that record without regard to
 * case, drops the match and retries the rename if the folder still exists.
 */
namespace PRIVARA.OrderController {
	using System;
	using System.IO;
	using System.Collections.Generic;

	internal class ChangeFolderInfo {
		public enum FolderMode {
			UNDEF	= 0,
			FINISH	= 1,
			ERROR	= 2
		}
		/// <summary>
		/// フォルダ名
		/// </summary>
		public	string			Folder {get; set;}
		/// <summary>
		/// モード
		/// </summary>
		public	FolderMode		Mode {get;set;}
		/// <summary>
		/// コンストラクター
		/// </summary>
		/// <param name="in_foder"></param>
		/// <param name="in_mode"></param>
		public ChangeFolderInfo(string in_foder, ChangeFolderInfo.FolderMode in_mode) {
			Folder = in_foder;
			Mode = in_mode;
		}
	}
	internal class ChangeFolder {
		/// <summary>
		/// 失敗リスト
		/// </summary>
		private IList<ChangeFolderInfo> _changeFailedList = new List<ChangeFolderInfo>();

		/// <summary>
		/// コンストラクター
		/// </summary>
		public ChangeFolder() {
			
		}
		/// <summary>
		/// 変更処理
		/// </summary>
		/// <param name="in_info"></param>
		public void DoChange(ChangeFolderInfo in_info) {
			try {
				string folder = "";
				string filename = "";
				string renamePath = "";

				// A path with no separator returns here without renaming and without being
				// recorded as failed.
				int lastPos = in_info.Folder.LastIndexOf(Path.DirectorySeparatorChar);
				if (-1 == lastPos) {
					return;
				}
				folder = in_info.Folder.Substring(0, lastPos + 1);
				filename = in_info.Folder.Substring(lastPos + 1);

				switch (in_info.Mode) {
				case ChangeFolderInfo.FolderMode.FINISH:
					// Example: a FINISH path ending "\order01" is moved to a path ending
					// "\erder01".
					filename = filename.Replace('o', 'e');
					break;
				case ChangeFolderInfo.FolderMode.ERROR:
					filename = filename.Replace('o', 'q');
					break;
				default:
					return;
				}
				renamePath = folder + filename;
				Directory.Move(in_info.Folder, renamePath);
			} catch (Exception ex) {
				_changeFailedList.Add(in_info);
				System.Diagnostics.Trace.WriteLine(ex.ToString());
			}
		}
		/// <summary>
		/// パスが失敗リストの中に含まれているか
		/// </summary>
		/// <param name="in_folder"></param>
		/// <returns></returns>
		public bool IsFailedPath(string in_folder) {
			foreach (var item in _changeFailedList) {
				if (item.Folder.ToLower() == in_folder.ToLower()) {
					// The match is removed before the retry, so a retry that fails again adds a
					// fresh entry. Returning straight after this change keeps the loop from
					// stepping through the modified list.
					_changeFailedList.RemoveAt(_changeFailedList.IndexOf(item));
					if (true == Directory.Exists(item.Folder)) {
						DoChange(item);
					}
					return true;
				}
			}
			return false;
		}
	}
}
