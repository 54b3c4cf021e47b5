/*
 * Dialog that creates a new order from the current order and image, using a preset the user picks
 * from gridPresetList. Named SQL statements are run through one shared, lazily created
 * OrderDBAccessor and looked up by the names of the OrderDivisionSQL members. On confirmation,
 * btnDivision_Click disables triggers and opens a transaction. DivideOrder then inserts the new
 * order, its color correction, its image and, if the preset asks for them, index rows, and can
 * copy the current correction, print count and trimming from the ImageSourceController. Any
 * exception rolls everything back; on commit the controller's Count is reset and the dialog closes
 * with true.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using PRIVARA.OrderController.Imaging;
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.SummarySheet.Properties;
using System.Windows.Markup;

namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// OrderDivision.xaml の相互作用ロジック
    /// </summary>
    public partial class OrderDivision : Window
    {
        #region Enums
        /// <summary>
        /// Each member's ToString name is the key of a statement in the SQL definition file, so
        /// renaming a member breaks the lookup.
        /// </summary>
        private enum OrderDivisionSQL
        {
            RegistDivideOrder,
            GetNewOrderID,
            RegistDivideOrderColorCorrection,
            RegistDivideOrderImage,
            GetDivideOrderInfo,
            UpdateCorrection,
            UpdatePrintNum,
            SearchPreset,
            DivideOrderImageCount,
            RegistDivideOrderIndex,
            GetCurrentPresetID,
            UpdateTrimming,
        } ;
        #endregion

        #region private static consts
        /// <summary>
        /// Combined with App.Current.SQLFolder to build the path of the definition file.
        /// </summary>
        private const string SQLFile = "Judgement.OrderDivision.xml";
        #endregion

        #region private static members
        /// <summary>
        /// Shared by every dialog instance and created on first use through DB.
        /// </summary>
        private static OrderDBAccessor _DB = null;
        #endregion

        #region public static events
        /// <summary>
        /// Dependency property of IsTakeOverCorrection property.
        /// </summary>
        public static readonly DependencyProperty IsTakeOverCorrectionProperty 
            = DependencyProperty.Register("IsTakeOverCorrection", typeof(bool), typeof(OrderDivision), new PropertyMetadata(true));

        /// <summary>
        /// Dependency property of IsTakeOverPrintNum property.
        /// </summary>
        public static readonly DependencyProperty IsTakeOverPrintNumProperty 
            = DependencyProperty.Register("IsTakeOverPrintNum", typeof(bool), typeof(OrderDivision), new PropertyMetadata(true));
        #endregion

        #region public properties
        /// <summary>
        /// Is take over correction on the dialog x:bind.
        /// </summary>
        public bool IsTakeOverCorrection
        {
            get { return (bool)GetValue(OrderDivision.IsTakeOverCorrectionProperty); }
            set { SetValue(OrderDivision.IsTakeOverCorrectionProperty, value); }
        }

        /// <summary>
        /// Is take over print num on the dialog x:bind.
        /// </summary>
        public bool IsTakeOverPrintNum
        {
            get { return (bool)GetValue(OrderDivision.IsTakeOverPrintNumProperty); }
            set { SetValue(OrderDivision.IsTakeOverPrintNumProperty, value); }
        }

        /// <summary>
        /// Gets the image no.
        /// </summary>
        public long ImageNo { get; private set; }

        /// <summary>
        /// Gets the order id.
        /// </summary>
        public long OrderID { get; private set; }

        /// <summary>
        /// Gets the ImageSourceController.
        /// </summary>
        public ImageSourceController Controller { get; private set; }
        #endregion

        #region private properties
        /// <summary>
        /// Lazy initialize on DB.
        /// </summary>
        private static OrderDBAccessor DB
        {
            get
            {
                // The accessor is created only once, and the SQLFolder setting is read at that
                // moment, so later changes to the setting are not seen.
                if (_DB == null)
                {
                    _DB = new OrderDBAccessor();
                    _DB.SQLDefFile = Path.Combine(App.Current.SQLFolder, OrderDivision.SQLFile);
                }
                return OrderDivision._DB;
            }
        }
        #endregion

        #region constructor
        /// <summary>
        /// Creates OrderDivision instance.
        /// </summary>
        /// <param name="controller">ImageSourceController</param>
        /// <param name="orderID">orderID</param>
        /// <param name="imageNo">imageNO</param>
        public OrderDivision(ImageSourceController controller, long orderID, long imageNo)
        {
            this.InitializeComponent();

            // resource culture
            this.Language = XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag);
            this.Controller = controller;
            this.OrderID = orderID;
            this.ImageNo = imageNo;
            root.DataContext = this;
            // DivideOrder later reads PRESET_ID and the index columns from the row selected in
            // this grid.
            this.gridPresetList.ItemsSource = DB.Execute(OrderDivision.OrderDivisionSQL.SearchPreset.ToString()) as DataView;
        }
        #endregion
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(null, SummarySheet.Properties.Resources.Str_Com_HelpPath, System.Windows.Forms.HelpNavigator.Topic, "/html/doc_4_10.htm");        
        }

        #region event handlers
        private void btnDivision_Click(object sender, RoutedEventArgs e)
        {
            var res = MessageBox.Show(
                PRIVARA.OrderController.SummarySheet.Properties.Resources.Str_Msg_DivisionOrder,
                PRIVARA.OrderController.SummarySheet.Properties.Resources.Str_Msg_Confirm,
                MessageBoxButton.OKCancel, MessageBoxImage.Question);
            if (res == MessageBoxResult.OK)
            {
                // Triggers are turned off before the transaction begins and turned back on in
                // finally, whether the division succeeds or fails.
                OrderDivision.DB.EnableTrigger(false);
                DB.BeginTransaction();
                try
                {
                    DivideOrder();
                }
                catch (Exception err)
                {
                    System.Diagnostics.Trace.WriteLine("Failed to divide order: ");
                    System.Diagnostics.Trace.WriteLine(err.Message);
                    // On failure the dialog stays open and the error goes only to trace output.
                    DB.Rollback();
                    return;
                }
                finally
                {
                    OrderDivision.DB.EnableTrigger(true);
                }
                DB.Commit();

                // Count is reset only after a successful commit.
                Controller.Count = 0;
                this.DialogResult = true;
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// DivideOrder
        /// </summary>
        private void DivideOrder()
        {
            DataRowView drv = this.gridPresetList.SelectedItem as DataRowView;
            // 選択したプリセットから補正色値を取得する
            //color_correction_id
            long? presetID = drv["PRESET_ID"] as long?;
            // A null PRESET_ID becomes correction id 0.
            long correctionId = presetID == null ? 0 : presetID.Value;

            long newOrderID = 0;

            // A false result with a constraint error waits one second and retries, with no limit
            // on attempts. Any other error code throws, which rolls back the transaction.
            while ((bool)DB.Execute(OrderDivisionSQL.RegistDivideOrder.ToString(), OrderID, correctionId) == false)
            {
                // 制約エラーの場合は待機して登録を再試行する
                if (DB.SQLiteErrCode != SQLiteErrorCode.Constraint)
                {
                    throw new Exception(string.Format("Error! {0}[{1}]", OrderDivisionSQL.RegistDivideOrder.ToString(), DB.SQLiteErrCode.ToString()));
                }
                Thread.Sleep(1000);
            }

            //新しく作られたorder_idを取得
            DataView dv = DB.Execute(OrderDivisionSQL.GetNewOrderID.ToString()) as DataView;
            //Order_idを取得
            if (dv != null && 0 < dv.Count)
            {
                // The first column of the first returned row is taken as the new order id.
                newOrderID = (long)dv.Table.AsEnumerable().Select(o => o[0]).First();
            }
            else
            {
                throw new Exception(string.Format("Error! {0}[{1}]", OrderDivisionSQL.GetNewOrderID.ToString(), DB.SQLiteErrCode.ToString()));
            }

            //color_correction作成
            if ((bool)DB.Execute(OrderDivisionSQL.RegistDivideOrderColorCorrection.ToString(), this.ImageNo) == false)
            {
                throw new Exception(string.Format("Error! {0}[{1}]", OrderDivisionSQL.RegistDivideOrderColorCorrection.ToString(), DB.SQLiteErrCode.ToString()));
            }

            //image作成
            if ((bool)DB.Execute(OrderDivisionSQL.RegistDivideOrderImage.ToString(), this.ImageNo) == false)
            {
                throw new Exception(string.Format("Error! {0}[{1}]", OrderDivisionSQL.RegistDivideOrderImage.ToString(), DB.SQLiteErrCode.ToString()));
            }

            // 作成した情報を取得する
            DataView dv_divide = DB.Execute(OrderDivisionSQL.GetDivideOrderInfo.ToString(), newOrderID) as DataView;
            // If the new order's info cannot be read, the method returns without error. The
            // transaction then commits without the correction, print count, trimming and index
            // steps.
            if (dv_divide == null || dv_divide.Count == 0)
            {
                return;
            }

            DataRowView drv_divide = dv_divide[0];
            long? correction_id = drv_divide["CORRECTION_ID"] as long?;
            long? divide_image_no = drv_divide["IMAGE_NO"] as long?;
            // The current order's preset id, compared with the chosen preset before trimming is
            // copied.
            long? presetIdForCurrentOrder = DB.Execute(OrderDivisionSQL.GetCurrentPresetID.ToString()) as long?;

             // 置き換える
            if (IsTakeOverCorrection == true)
            {
                // Writes the controller's current correction values into the new order's
                // correction row. A missing CORRECTION_ID makes .Value throw, and that throw rolls
                // back the transaction.
                bool success = (bool)DB.Execute(OrderDivisionSQL.UpdateCorrection.ToString(),
                                                     CreateCorrectionParam(Controller, correction_id.Value));
                if (success == false)
                {
                    throw new ApplicationException(SummarySheet.Properties.Resources.Str_Msg_FailedUpdateDB);
                }
            }

            // 置き換える
            if (IsTakeOverPrintNum == true)
            {
                // The stored print count is at least 1, so a Count of 0 is saved as 1.
                bool success = (bool)DB.Execute(OrderDivisionSQL.UpdatePrintNum.ToString(),
                                                                 Math.Max(1, Controller.Count),
                                                                 divide_image_no,
                                                                 newOrderID);

                if (success == false)
                {
                    throw new ApplicationException(SummarySheet.Properties.Resources.Str_Msg_FailedUpdateDB);
                }
            }

            // Rotation and trimming are copied only when the chosen preset id equals the current
            // order's preset id and that id is not null.
            if (correctionId == presetIdForCurrentOrder && presetIdForCurrentOrder != null)
            {
                // ToDBValues supplies the four transform values that are stored together with
                // Rotate.
                double[] trans = Controller.Transform.ToDBValues();
                bool success = (bool)DB.Execute(OrderDivisionSQL.UpdateTrimming.ToString(),
                                                Controller.Rotate,
                                                trans[0],
                                                trans[1],
                                                trans[2],
                                                trans[3],
                                                divide_image_no);

                if (success == false)
                {
                    throw new ApplicationException(SummarySheet.Properties.Resources.Str_Msg_FailedUpdateDB);
                }
            }

            // indexに1EPが含まれている場合
            if (1 == int.Parse(drv["INDEX_PRINT"].ToString()))
            {
                // Index capacity per sheet is columns times rows; zero or a negative result
                // throws.
                int indexMax = int.Parse(drv["INDEX_COLUMN"].ToString()) * int.Parse(drv["INDEX_ROW"].ToString());
                if (0 >= indexMax)
                {
                    throw new Exception("IndexType Error!");
                }

                long divide_image_count = (long)DB.Execute(OrderDivisionSQL.DivideOrderImageCount.ToString(), newOrderID);
                // The number of index sheets rounds up. For example, 25 images with a 4 by 6
                // layout gives 25 / 24 = 1 with remainder 1, so 2 sheets.
                long index_count = divide_image_count / indexMax;

                // 端数が出た場合もインデックスを作成する
                if (0 != divide_image_count % indexMax)
                {
                    index_count++;
                }

                for (int i = 0; i < index_count; i++)
                {
                    // Sheets are named Index1, Index2 and so on, numbered from 1.
                    if ((bool)DB.Execute(OrderDivisionSQL.RegistDivideOrderIndex.ToString(), string.Format("Index{0}", (i + 1)), i + 1) == false)
                    {
                        throw new Exception(string.Format("Error! {0}[{1}]", OrderDivisionSQL.RegistDivideOrderIndex.ToString(), DB.SQLiteErrCode.ToString()));
                    }
                }
            }
        }


        /// <summary>
        /// Builds the UpdateCorrection parameters in statement order: the four YMCD values, the APF
        /// enable flag as 1 or 0, then the APF levels, with the correction id last. A null
        /// controller yields null.
        /// </summary>
        private object[] CreateCorrectionParam(ImageSourceController controller, long correctionID)
        {
            if (controller == null)
            {
                return null;
            }

            CorrectionParamYmcd ymcd = controller.Parameter.Ymcd;
            CorrectionParamApf apf = controller.Parameter.Apf;
            double[] trans_db = controller.Transform.ToDBValues();

            return new object[] 
            {
                 (long)ymcd.Cyan, 
                 (long)ymcd.Magenta, 
                 (long)ymcd.Yellow,
                 (long)ymcd.Density,
                 apf.Correct ? 1 : 0,
                 (long)apf.Scene,
                 (long)apf.SceneLevel ,
                 (long)apf.Color,
                 (long)apf.NoiseLevel,
                 (long)apf.FleshLevel,
                 (long)apf.Sharpness,
                 (long)apf.Brightness,
                 (long)apf.Contrast,
                 (long)apf.Saturation,
                 (long)apf.Smallface,
                 (long)apf.Whitening,
                 (long)apf.Slim,
                 correctionID
             };
        }
        #endregion
    }
}
