/*
 * Reads a media attribute XML into a map from each media element's id to its surface id and a
 * localized surface name. Load clears the map, then walks the media elements in document order.
 * For each one it parses its id, moves forward to the next paper_surface_type element for the
 * surface id, and lets GetString pick the child named after the current UI locale, falling back to
 * "default". Surfaces hands out a copy of the map.
 */
#region Project's using
using PRIVARA.OrderController.Logging;
#endregion
#region C#'s using
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
#endregion

namespace PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries
{
	/// <summary>金魚用MediaAttribute.xml読み込みクラス.</summary>
	internal class MediaXmlReader
	{
		private const string ELEMENT_MEDIA = "media";
        private const string ELEMENT_ID = "id";
        private const string ELEMENT_SURFACE = "paper_surface_type";
		private const string ELEMENT_DEFAULT = "default";

		private Dictionary<long, SurfaceInfo> _surfaces = new Dictionary<long, SurfaceInfo>();

		/// <summary>MediaAttribute.xml 読み込み</summary>
		/// <param name="in_xml">xmlパス</param>
		public void Load(string in_xml)
		{
			// Clearing first means a missing file leaves an empty map rather than the previous
			// load's entries.
			_surfaces.Clear();
			if (File.Exists(in_xml) == false)
			{
				Log.OutputLog(LogLevel.Error, "File not found. \"{0}\"", new object[] { in_xml });
				return;
			}

			using (var reader = XmlReader.Create(in_xml))
			{
				reader.Read();
				while (reader.ReadToFollowing(ELEMENT_MEDIA))
				{
					// long.Parse throws on a missing or non-numeric id, and the Add below throws
					// on a repeated media id; neither is caught here.
					var attriID = long.Parse(reader.GetAttribute(ELEMENT_ID));

					// The search runs forward from the media element's position, and the surface
					// id is that element's own id attribute.
					reader.ReadToFollowing(ELEMENT_SURFACE);
					var surfaceID = long.Parse(reader.GetAttribute(ELEMENT_ID));

					// The reader sits on the surface element here, so GetString sees only that
					// element's subtree.
					var name = GetString(reader, GetLocaleName());
					_surfaces.Add(attriID, new SurfaceInfo() { ID = surfaceID, Name = name });
				}
			}
			Log.OutputLog(LogLevel.Debug, "xml Loaded:[{0}] xml=\"{1}\"", _surfaces.Count, in_xml);
		}


		/// <summary>指定言語名で記載された文字列を取得する。</summary>
		/// <param name="in_reader">読み取りリーダ</param>
		/// <param name="in_localeName">言語名</param>
		/// <returns>現在のエンジン言語設定での文字列(なければデフォルト)</returns>
		private string GetString(XmlReader in_reader, string in_localeName)
		{
			var str = String.Empty;
			var strDefault = String.Empty;
			using (var reader = in_reader.ReadSubtree())
			{
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						var elemName = reader.Name;
						// Element names match case-insensitively; if a name appears twice, the
						// later text wins.
						if (String.Compare(elemName, in_localeName, true) == 0)
						{
							str = reader.ReadString();
							continue;
						}
						if (String.Compare(elemName, ELEMENT_DEFAULT, true) == 0)
						{
							strDefault = reader.ReadString();
							continue;
						}
					}
				}
			}
			// An empty locale text falls back to the default text, which is itself empty when no
			// default element exists.
			return (String.IsNullOrEmpty(str) ? strDefault : str);
		}


		/// <summary>ロカールをセパレータ付きで返す</summary>
		/// <returns>ロカール末尾にセパレータを持たせたもの</returns>
		private string GetLocaleName()
		{
			var ci = System.Threading.Thread.CurrentThread.CurrentUICulture;
			var locale = "_" + ci.TwoLetterISOLanguageName;

			// check lcid for chinese
			var lcid = System.Threading.Thread.CurrentThread.CurrentUICulture.Parent.LCID;
			if (LcidTbl.ContainsKey(lcid) == true)
			{
				RegionInfo region = new RegionInfo(this.LcidTbl[lcid]);
				locale += "_" + region.TwoLetterISORegionName;
			}
			return locale;
		}


		// translation table for region code which has chained.
		private readonly Dictionary<int, int> LcidTbl = new Dictionary<int, int>()
		{
			{ 0x0004, 0x0804 }, // Chinese-Simplified -> Chinese-China
			{ 0x7C04, 0x0404 }, // Chinese-Traditional(Chinese-HongKong) -> Chinese-Taiwan
		};

		public struct SurfaceInfo
		{
			public long ID;
			public string Name;
		}
		public Dictionary<long,SurfaceInfo> Surfaces
		{
			get
			{
				// Each get builds a new dictionary, and SurfaceInfo is a struct, so changes made
				// by the caller never reach the loaded map.
				return _surfaces.ToDictionary(s=>s.Key, s=> s.Value);
			}
		}
	}

}
