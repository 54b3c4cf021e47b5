/*
 * Plain data holders for the cached printer data: the model list, a paper info entry per model
 * name, and under each entry the print quality and back print lists per paper type ID. Every
 * member is a settable property with no logic. The dictionaries start null, and
 * EditPresetPrinterModelInfo creates them on first use.
 */
using System.Collections.Generic;
using System.Data;

namespace PRIVARA.OrderController
{
    #region 機種情報

    /// <summary>プリンタ機種情報</summary>
    public class PrinterModelInfo
    {
        /// <summary>プリンター機種一覧</summary>
        public IEnumerable<DataRowView> PrinterModels { get; set; }
        /// <summary>用紙情報</summary>
        public IDictionary<string, PaperInfo> PaperInfos { get; set; }

        /// <summary>
        /// Range rows and selectable lists for one model. A null range row means that ID was not
        /// found.
        /// </summary>
        public class PaperInfo
        {
            /// <summary>印画幅最小値</summary>
            public DataRowView MinWidth { get; set; }
            /// <summary>印画幅最大値</summary>
            public DataRowView MaxWidth { get; set; }
            /// <summary>印画長最小値</summary>
            public DataRowView MinLength { get; set; }
            /// <summary>印画長最大値</summary>
            public DataRowView MaxLength { get; set; }
            /// <summary>印画幅一覧</summary>
            public IEnumerable<DataRowView> Width { get; set; }
            /// <summary>印画長一覧</summary>
            public IEnumerable<DataRowView> Length { get; set; }
            /// <summary>印画紙リスト</summary>
            public IEnumerable<DataRowView> Surface { get; set; }
            /// <summary>印画紙毎の情報</summary>
            public IDictionary<long, SurfaceInfo> SurfaceInfos { get; set; }

            /// <summary>
            /// Print quality and back print lists for one paper type of one model.
            /// </summary>
            public class SurfaceInfo
            {
                /// <summary>プリント品質一覧</summary>
                public IEnumerable<DataRowView> PrintQuality { get; set; }
                /// <summary>裏面印刷リスト</summary>
                public IEnumerable<DataRowView> BackPrint { get; set; }
            }
        }
    }
    #endregion
}
