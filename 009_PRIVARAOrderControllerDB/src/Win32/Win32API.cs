/*
 * Wraps two shell APIs to read shell information about a path. The public SHGetFileInfo first
 * checks the path with PathIsRoot, File.Exists and Directory.Exists, and only then calls the
 * native function, which fills the SHFILEINFO whose fixed buffers hold 260 and 80 characters.
 * Otherwise the caller gets an empty struct.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace PRIVARA.OrderController.DB.Win32
{
	// Win32API用ラッパークラス
	internal static class Win32API
	{
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct SHFILEINFO
		{
			public IntPtr hIcon; // アイコンへのハンドル
			public int iIcon; // アイコンリソーステーブル内のインデックス

			public uint dwAttributes;// ファイル属性を表わすSFGAO_から始まる値

			// アイコン名
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;

			// ファイルの種類を表すテキスト
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		};

		/// <summary>
		/// Win32API SHGetFileInfo関数型式
		/// </summary>
		/// <param name="pszPath">ファイル名へのポインタ</param>
		/// <param name="dwFileAttributes">ファイル属性を示す値</param>
		/// <param name="psfi">ユーザが受け取る構造体SHFILEINFOへのポインタ</param>
		/// <param name="cbSizeFileInfo">ユーザが受け取る構造体SHFILEINFOのサイズ(byte)</param>
		/// <param name="uFlags">取得したいアイコンの文字列の種類</param>
		/// <returns>ファイルオブジェクトのアイコン情報の内容の一部</returns>
		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SHGetFileInfo(
			string pszPath,
			uint dwFileAttributes,
			ref SHFILEINFO psfi,
			uint cbSizeFileInfo,
			uint uFlags);
		
		[DllImport("shlwapi.dll", CharSet = CharSet.Auto)]
		static extern bool PathIsRoot(string pPath);
		
		/// <summary>
		/// For a path that is neither a root nor an existing file or directory, the native call is
		/// skipped and every field stays at its default.
		/// </summary>
		public static SHFILEINFO SHGetFileInfo(string pszPath, SHGFI uFlags)
		{
			var fileinfo = new SHFILEINFO();			
			if (PathIsRoot(pszPath) || File.Exists(pszPath) || Directory.Exists(pszPath)) {
				// The struct size tells the native side how much it may write; the returned handle
				// is ignored.
				SHGetFileInfo(pszPath, 0, ref fileinfo, (uint)Marshal.SizeOf( fileinfo ), (uint)uFlags);
			}
			return fileinfo;
		}
		
		/// <summary>
		/// Fileinfo構造体のuFlagsの値
		/// </summary>
		[FlagsAttribute]
		public enum SHGFI
		{
			SHGFI_DISPLAYNAME = 0x000000200,		// get display name
		}
	}
}
