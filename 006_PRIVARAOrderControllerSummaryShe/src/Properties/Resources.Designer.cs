namespace PRIVARA.OrderController.SummarySheet.Properties {
    /// <summary>
    ///   厳密に型指定されたリソース クラスなどを検索するためのクラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PRIVARA.OrderController.SummarySheet.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Str_AddExternalApp_Name {
            get {
                return ResourceManager.GetString("Str_AddExternalApp_Name", resourceCulture);
            }
        }
        
        public static string Str_AddExternalApp_Path {
            get {
                return ResourceManager.GetString("Str_AddExternalApp_Path", resourceCulture);
            }
        }
        
        public static string Str_AddHotFolder_Path {
            get {
                return ResourceManager.GetString("Str_AddHotFolder_Path", resourceCulture);
            }
        }
        
        public static string Str_AutoPhotoFine {
            get {
                return ResourceManager.GetString("Str_AutoPhotoFine", resourceCulture);
            }
        }
        
        public static string Str_AutoPhotoFine_APF {
            get {
                return ResourceManager.GetString("Str_AutoPhotoFine_APF", resourceCulture);
            }
        }
        
        public static string Str_AutoPhotoFine_Correct {
            get {
                return ResourceManager.GetString("Str_AutoPhotoFine_Correct", resourceCulture);
            }
        }
        
        public static string Str_AutoPhotoFine_Trimming {
            get {
                return ResourceManager.GetString("Str_AutoPhotoFine_Trimming", resourceCulture);
            }
        }
        
        public static string Str_Com_Add {
            get {
                return ResourceManager.GetString("Str_Com_Add", resourceCulture);
            }
        }
        
        public static string Str_Com_Angle {
            get {
                return ResourceManager.GetString("Str_Com_Angle", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Brightness {
            get {
                return ResourceManager.GetString("Str_Com_APF_Brightness", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Color {
            get {
                return ResourceManager.GetString("Str_Com_APF_Color", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Color_Color {
            get {
                return ResourceManager.GetString("Str_Com_APF_Color_Color", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Color_Coolmono {
            get {
                return ResourceManager.GetString("Str_Com_APF_Color_Coolmono", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Color_Mono {
            get {
                return ResourceManager.GetString("Str_Com_APF_Color_Mono", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Color_Sepia1 {
            get {
                return ResourceManager.GetString("Str_Com_APF_Color_Sepia1", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Color_Sepia2 {
            get {
                return ResourceManager.GetString("Str_Com_APF_Color_Sepia2", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Color_Warmmono {
            get {
                return ResourceManager.GetString("Str_Com_APF_Color_Warmmono", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Contrast {
            get {
                return ResourceManager.GetString("Str_Com_APF_Contrast", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Denoising {
            get {
                return ResourceManager.GetString("Str_Com_APF_Denoising", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_DenoisingValue {
            get {
                return ResourceManager.GetString("Str_Com_APF_DenoisingValue", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Saturation {
            get {
                return ResourceManager.GetString("Str_Com_APF_Saturation", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Scene {
            get {
                return ResourceManager.GetString("Str_Com_APF_Scene", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Scene_Backlight {
            get {
                return ResourceManager.GetString("Str_Com_APF_Scene_Backlight", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Scene_Filmphoto {
            get {
                return ResourceManager.GetString("Str_Com_APF_Scene_Filmphoto", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Scene_Flower {
            get {
                return ResourceManager.GetString("Str_Com_APF_Scene_Flower", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Scene_Macro {
            get {
                return ResourceManager.GetString("Str_Com_APF_Scene_Macro", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Scene_Night {
            get {
                return ResourceManager.GetString("Str_Com_APF_Scene_Night", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Scene_None {
            get {
                return ResourceManager.GetString("Str_Com_APF_Scene_None", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Scene_Portrait {
            get {
                return ResourceManager.GetString("Str_Com_APF_Scene_Portrait", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Scene_Redleaves {
            get {
                return ResourceManager.GetString("Str_Com_APF_Scene_Redleaves", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Scene_Scenery {
            get {
                return ResourceManager.GetString("Str_Com_APF_Scene_Scenery", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Scene_Souvenirpicture {
            get {
                return ResourceManager.GetString("Str_Com_APF_Scene_Souvenirpicture", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Scene_Sport {
            get {
                return ResourceManager.GetString("Str_Com_APF_Scene_Sport", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Scene_Standard {
            get {
                return ResourceManager.GetString("Str_Com_APF_Scene_Standard", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Scene_Sunset {
            get {
                return ResourceManager.GetString("Str_Com_APF_Scene_Sunset", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_SceneValue {
            get {
                return ResourceManager.GetString("Str_Com_APF_SceneValue", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Sharpness {
            get {
                return ResourceManager.GetString("Str_Com_APF_Sharpness", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Skin {
            get {
                return ResourceManager.GetString("Str_Com_APF_Skin", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_SkinTreatmentValue {
            get {
                return ResourceManager.GetString("Str_Com_APF_SkinTreatmentValue", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_Slim {
            get {
                return ResourceManager.GetString("Str_Com_APF_Slim", resourceCulture);
            }
        }
        
        public static string Str_Com_APF_SmallFace {
            get {
                return ResourceManager.GetString("Str_Com_APF_SmallFace", resourceCulture);
            }
        }
        
        public static string Str_Com_Cancel {
            get {
                return ResourceManager.GetString("Str_Com_Cancel", resourceCulture);
            }
        }
        
        public static string Str_Com_Clear {
            get {
                return ResourceManager.GetString("Str_Com_Clear", resourceCulture);
            }
        }
        
        public static string Str_Com_Close {
            get {
                return ResourceManager.GetString("Str_Com_Close", resourceCulture);
            }
        }
        
        public static string Str_Com_Commit {
            get {
                return ResourceManager.GetString("Str_Com_Commit", resourceCulture);
            }
        }
        
        public static string Str_Com_CommitAll {
            get {
                return ResourceManager.GetString("Str_Com_CommitAll", resourceCulture);
            }
        }
        
        public static string Str_Com_Config_CorrectionStep_Large {
            get {
                return ResourceManager.GetString("Str_Com_Config_CorrectionStep_Large", resourceCulture);
            }
        }
        
        public static string Str_Com_Config_CorrectionStep_Little {
            get {
                return ResourceManager.GetString("Str_Com_Config_CorrectionStep_Little", resourceCulture);
            }
        }
        
        public static string Str_Com_Config_CorrectionStep_Normal {
            get {
                return ResourceManager.GetString("Str_Com_Config_CorrectionStep_Normal", resourceCulture);
            }
        }
        
        public static string Str_Com_Config_CorrectionStep_Tiny {
            get {
                return ResourceManager.GetString("Str_Com_Config_CorrectionStep_Tiny", resourceCulture);
            }
        }
        
        public static string Str_Com_Config_ImageSelection_DPOF {
            get {
                return ResourceManager.GetString("Str_Com_Config_ImageSelection_DPOF", resourceCulture);
            }
        }
        
        public static string Str_Com_Config_ImageSelection_FileName {
            get {
                return ResourceManager.GetString("Str_Com_Config_ImageSelection_FileName", resourceCulture);
            }
        }
        
        public static string Str_Com_Config_ImageSelection_Thumbnail {
            get {
                return ResourceManager.GetString("Str_Com_Config_ImageSelection_Thumbnail", resourceCulture);
            }
        }
        
        public static string Str_Com_Config_ImageSelection_TWAIN {
            get {
                return ResourceManager.GetString("Str_Com_Config_ImageSelection_TWAIN", resourceCulture);
            }
        }
        
        public static string Str_Com_Config_JudgeKeyType_Fkey {
            get {
                return ResourceManager.GetString("Str_Com_Config_JudgeKeyType_Fkey", resourceCulture);
            }
        }
        
        public static string Str_Com_Config_JudgeKeyType_NumKey {
            get {
                return ResourceManager.GetString("Str_Com_Config_JudgeKeyType_NumKey", resourceCulture);
            }
        }
        
        public static string Str_Com_Copy {
            get {
                return ResourceManager.GetString("Str_Com_Copy", resourceCulture);
            }
        }
        
        public static string Str_Com_CopyDest {
            get {
                return ResourceManager.GetString("Str_Com_CopyDest", resourceCulture);
            }
        }
        
        public static string Str_Com_CopySource {
            get {
                return ResourceManager.GetString("Str_Com_CopySource", resourceCulture);
            }
        }
        
        public static string Str_Com_CorrectImage {
            get {
                return ResourceManager.GetString("Str_Com_CorrectImage", resourceCulture);
            }
        }
        
        public static string Str_Com_DB_Border_Cropping {
            get {
                return ResourceManager.GetString("Str_Com_DB_Border_Cropping", resourceCulture);
            }
        }
        
        public static string Str_Com_DB_Border_FitIn {
            get {
                return ResourceManager.GetString("Str_Com_DB_Border_FitIn", resourceCulture);
            }
        }
        
        public static string Str_Com_DB_Border_Large {
            get {
                return ResourceManager.GetString("Str_Com_DB_Border_Large", resourceCulture);
            }
        }
        
        public static string Str_Com_DB_Border_Middle {
            get {
                return ResourceManager.GetString("Str_Com_DB_Border_Middle", resourceCulture);
            }
        }
        
        public static string Str_Com_DB_Border_None {
            get {
                return ResourceManager.GetString("Str_Com_DB_Border_None", resourceCulture);
            }
        }
        
        public static string Str_Com_DB_Border_Small {
            get {
                return ResourceManager.GetString("Str_Com_DB_Border_Small", resourceCulture);
            }
        }
        
        public static string Str_Com_DB_MediaSaveType_Judge {
            get {
                return ResourceManager.GetString("Str_Com_DB_MediaSaveType_Judge", resourceCulture);
            }
        }
        
        public static string Str_Com_DB_MediaSaveType_JudgeAndOriginal {
            get {
                return ResourceManager.GetString("Str_Com_DB_MediaSaveType_JudgeAndOriginal", resourceCulture);
            }
        }
        
        public static string Str_Com_DB_MediaSaveType_Original {
            get {
                return ResourceManager.GetString("Str_Com_DB_MediaSaveType_Original", resourceCulture);
            }
        }
        
        public static string Str_Com_DB_OrderStatus_Canceled {
            get {
                return ResourceManager.GetString("Str_Com_DB_OrderStatus_Canceled", resourceCulture);
            }
        }
        
        public static string Str_Com_DB_OrderStatus_Error {
            get {
                return ResourceManager.GetString("Str_Com_DB_OrderStatus_Error", resourceCulture);
            }
        }
        
        public static string Str_Com_DB_OrderStatus_Hold {
            get {
                return ResourceManager.GetString("Str_Com_DB_OrderStatus_Hold", resourceCulture);
            }
        }
        
        public static string Str_Com_DB_OrderStatus_None {
            get {
                return ResourceManager.GetString("Str_Com_DB_OrderStatus_None", resourceCulture);
            }
        }
        
        public static string Str_Com_DB_OrderStatus_Printed {
            get {
                return ResourceManager.GetString("Str_Com_DB_OrderStatus_Printed", resourceCulture);
            }
        }
        
        public static string Str_Com_DB_OrderStatus_Processing {
            get {
                return ResourceManager.GetString("Str_Com_DB_OrderStatus_Processing", resourceCulture);
            }
        }
        
        public static string Str_Com_DB_OrderStatus_Registration {
            get {
                return ResourceManager.GetString("Str_Com_DB_OrderStatus_Registration", resourceCulture);
            }
        }
        
        public static string Str_Com_DB_PrinterAuto {
            get {
                return ResourceManager.GetString("Str_Com_DB_PrinterAuto", resourceCulture);
            }
        }
        
        public static string Str_Com_DB_PrintQuality_Quality {
            get {
                return ResourceManager.GetString("Str_Com_DB_PrintQuality_Quality", resourceCulture);
            }
        }
        
        public static string Str_Com_DB_PrintQuality_Standard {
            get {
                return ResourceManager.GetString("Str_Com_DB_PrintQuality_Standard", resourceCulture);
            }
        }
        
        public static string Str_Com_DefaultCorrection {
            get {
                return ResourceManager.GetString("Str_Com_DefaultCorrection", resourceCulture);
            }
        }
        
        public static string Str_Com_DefaultCorrection_Update {
            get {
                return ResourceManager.GetString("Str_Com_DefaultCorrection_Update", resourceCulture);
            }
        }
        
        public static string Str_Com_DefaultPreset {
            get {
                return ResourceManager.GetString("Str_Com_DefaultPreset", resourceCulture);
            }
        }
        
        public static string Str_Com_DefaultPreset_Update {
            get {
                return ResourceManager.GetString("Str_Com_DefaultPreset_Update", resourceCulture);
            }
        }
        
        public static string Str_Com_Del {
            get {
                return ResourceManager.GetString("Str_Com_Del", resourceCulture);
            }
        }
        
        public static string Str_Com_Delete {
            get {
                return ResourceManager.GetString("Str_Com_Delete", resourceCulture);
            }
        }
        
        public static string Str_Com_DpofFile {
            get {
                return ResourceManager.GetString("Str_Com_DpofFile", resourceCulture);
            }
        }
        
        public static string Str_Com_ExortImage {
            get {
                return ResourceManager.GetString("Str_Com_ExortImage", resourceCulture);
            }
        }
        
        public static string Str_Com_Export {
            get {
                return ResourceManager.GetString("Str_Com_Export", resourceCulture);
            }
        }
        
        public static string Str_Com_Filter_dir {
            get {
                return ResourceManager.GetString("Str_Com_Filter_dir", resourceCulture);
            }
        }
        
        public static string Str_Com_Filter_image {
            get {
                return ResourceManager.GetString("Str_Com_Filter_image", resourceCulture);
            }
        }
        
        public static string Str_Com_Filter_sql {
            get {
                return ResourceManager.GetString("Str_Com_Filter_sql", resourceCulture);
            }
        }
        
        public static string Str_Com_FullScreen {
            get {
                return ResourceManager.GetString("Str_Com_FullScreen", resourceCulture);
            }
        }
        
        public static string Str_Com_HelpPath {
            get {
                return ResourceManager.GetString("Str_Com_HelpPath", resourceCulture);
            }
        }
        
        public static string Str_Com_Image_Printer {
            get {
                return ResourceManager.GetString("Str_Com_Image_Printer", resourceCulture);
            }
        }
        
        public static string Str_Com_Import {
            get {
                return ResourceManager.GetString("Str_Com_Import", resourceCulture);
            }
        }
        
        public static string Str_Com_Import_Full {
            get {
                return ResourceManager.GetString("Str_Com_Import_Full", resourceCulture);
            }
        }
        
        public static string Str_Com_Import_Preset {
            get {
                return ResourceManager.GetString("Str_Com_Import_Preset", resourceCulture);
            }
        }
        
        public static string Str_Com_Move {
            get {
                return ResourceManager.GetString("Str_Com_Move", resourceCulture);
            }
        }
        
        public static string Str_Com_Neutral {
            get {
                return ResourceManager.GetString("Str_Com_Neutral", resourceCulture);
            }
        }
        
        public static string Str_Com_New {
            get {
                return ResourceManager.GetString("Str_Com_New", resourceCulture);
            }
        }
        
        public static string Str_Com_Number {
            get {
                return ResourceManager.GetString("Str_Com_Number", resourceCulture);
            }
        }
        
        public static string Str_Com_NumberOfFiles {
            get {
                return ResourceManager.GetString("Str_Com_NumberOfFiles", resourceCulture);
            }
        }
        
        public static string Str_Com_Order_AcceptedDate {
            get {
                return ResourceManager.GetString("Str_Com_Order_AcceptedDate", resourceCulture);
            }
        }
        
        public static string Str_Com_Order_AcceptedTime {
            get {
                return ResourceManager.GetString("Str_Com_Order_AcceptedTime", resourceCulture);
            }
        }
        
        public static string Str_Com_Order_Comment {
            get {
                return ResourceManager.GetString("Str_Com_Order_Comment", resourceCulture);
            }
        }
        
        public static string Str_Com_Order_DeliveryDate {
            get {
                return ResourceManager.GetString("Str_Com_Order_DeliveryDate", resourceCulture);
            }
        }
        
        public static string Str_Com_Order_DeliveryTime {
            get {
                return ResourceManager.GetString("Str_Com_Order_DeliveryTime", resourceCulture);
            }
        }
        
        public static string Str_Com_Order_Division {
            get {
                return ResourceManager.GetString("Str_Com_Order_Division", resourceCulture);
            }
        }
        
        public static string Str_Com_Order_FrontPrint {
            get {
                return ResourceManager.GetString("Str_Com_Order_FrontPrint", resourceCulture);
            }
        }
        
        public static string Str_Com_Order_IndexCopy {
            get {
                return ResourceManager.GetString("Str_Com_Order_IndexCopy", resourceCulture);
            }
        }
        
        public static string Str_Com_Order_MediaCopy {
            get {
                return ResourceManager.GetString("Str_Com_Order_MediaCopy", resourceCulture);
            }
        }
        
        public static string Str_Com_Order_OrderID {
            get {
                return ResourceManager.GetString("Str_Com_Order_OrderID", resourceCulture);
            }
        }
        
        public static string Str_Com_Order_PresetName {
            get {
                return ResourceManager.GetString("Str_Com_Order_PresetName", resourceCulture);
            }
        }
        
        public static string Str_Com_Order_Price {
            get {
                return ResourceManager.GetString("Str_Com_Order_Price", resourceCulture);
            }
        }
        
        public static string Str_Com_Order_PrintCopy {
            get {
                return ResourceManager.GetString("Str_Com_Order_PrintCopy", resourceCulture);
            }
        }
        
        public static string Str_Com_Order_PrintedDate {
            get {
                return ResourceManager.GetString("Str_Com_Order_PrintedDate", resourceCulture);
            }
        }
        
        public static string Str_Com_Order_PrintedNum {
            get {
                return ResourceManager.GetString("Str_Com_Order_PrintedNum", resourceCulture);
            }
        }
        
        public static string Str_Com_Order_PrintedTime {
            get {
                return ResourceManager.GetString("Str_Com_Order_PrintedTime", resourceCulture);
            }
        }
        
        public static string Str_Com_Order_Priority {
            get {
                return ResourceManager.GetString("Str_Com_Order_Priority", resourceCulture);
            }
        }
        
        public static string Str_Com_Order_ReOrder {
            get {
                return ResourceManager.GetString("Str_Com_Order_ReOrder", resourceCulture);
            }
        }
        
        public static string Str_Com_Order_Status {
            get {
                return ResourceManager.GetString("Str_Com_Order_Status", resourceCulture);
            }
        }
        
        public static string Str_Com_Order_TotalNum {
            get {
                return ResourceManager.GetString("Str_Com_Order_TotalNum", resourceCulture);
            }
        }
        
        public static string Str_Com_OrderInfo {
            get {
                return ResourceManager.GetString("Str_Com_OrderInfo", resourceCulture);
            }
        }
        
        public static string Str_Com_OrderPreview {
            get {
                return ResourceManager.GetString("Str_Com_OrderPreview", resourceCulture);
            }
        }
        
        public static string Str_Com_OriginalImage {
            get {
                return ResourceManager.GetString("Str_Com_OriginalImage", resourceCulture);
            }
        }
        
        public static string Str_Com_Plus {
            get {
                return ResourceManager.GetString("Str_Com_Plus", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_AutoRotate {
            get {
                return ResourceManager.GetString("Str_Com_Preset_AutoRotate", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_Background {
            get {
                return ResourceManager.GetString("Str_Com_Preset_Background", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_BackPrint {
            get {
                return ResourceManager.GetString("Str_Com_Preset_BackPrint", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_BackPrint_Type1 {
            get {
                return ResourceManager.GetString("Str_Com_Preset_BackPrint_Type1", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_BackPrint_Type2 {
            get {
                return ResourceManager.GetString("Str_Com_Preset_BackPrint_Type2", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_BackPrint_Type3 {
            get {
                return ResourceManager.GetString("Str_Com_Preset_BackPrint_Type3", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_BackPrint_Type4 {
            get {
                return ResourceManager.GetString("Str_Com_Preset_BackPrint_Type4", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_BackPrint_Type5 {
            get {
                return ResourceManager.GetString("Str_Com_Preset_BackPrint_Type5", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_Border {
            get {
                return ResourceManager.GetString("Str_Com_Preset_Border", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_ColorCorrect {
            get {
                return ResourceManager.GetString("Str_Com_Preset_ColorCorrect", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_CorrectName {
            get {
                return ResourceManager.GetString("Str_Com_Preset_CorrectName", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_FreeLength_Print {
            get {
                return ResourceManager.GetString("Str_Com_Preset_FreeLength_Print", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_ICCProfile {
            get {
                return ResourceManager.GetString("Str_Com_Preset_ICCProfile", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_ICCProfileExt {
            get {
                return ResourceManager.GetString("Str_Com_Preset_ICCProfileExt", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_IgnoreBackPrint {
            get {
                return ResourceManager.GetString("Str_Com_Preset_IgnoreBackPrint", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_Index {
            get {
                return ResourceManager.GetString("Str_Com_Preset_Index", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_IndexType {
            get {
                return ResourceManager.GetString("Str_Com_Preset_IndexType", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_Judge {
            get {
                return ResourceManager.GetString("Str_Com_Preset_Judge", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_Media {
            get {
                return ResourceManager.GetString("Str_Com_Preset_Media", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_MediaSize {
            get {
                return ResourceManager.GetString("Str_Com_Preset_MediaSize", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_MediaType {
            get {
                return ResourceManager.GetString("Str_Com_Preset_MediaType", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_MediaType_Judge {
            get {
                return ResourceManager.GetString("Str_Com_Preset_MediaType_Judge", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_MediaType_JudgeOriginal {
            get {
                return ResourceManager.GetString("Str_Com_Preset_MediaType_JudgeOriginal", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_MediaType_Original {
            get {
                return ResourceManager.GetString("Str_Com_Preset_MediaType_Original", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_Name {
            get {
                return ResourceManager.GetString("Str_Com_Preset_Name", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_NothingName {
            get {
                return ResourceManager.GetString("Str_Com_Preset_NothingName", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_OrderSheet {
            get {
                return ResourceManager.GetString("Str_Com_Preset_OrderSheet", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_PaperLength {
            get {
                return ResourceManager.GetString("Str_Com_Preset_PaperLength", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_PaperSize {
            get {
                return ResourceManager.GetString("Str_Com_Preset_PaperSize", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_PaperType {
            get {
                return ResourceManager.GetString("Str_Com_Preset_PaperType", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_PaperWidth {
            get {
                return ResourceManager.GetString("Str_Com_Preset_PaperWidth", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_Price_Index {
            get {
                return ResourceManager.GetString("Str_Com_Preset_Price_Index", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_Price_Media {
            get {
                return ResourceManager.GetString("Str_Com_Preset_Price_Media", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_Price_Print {
            get {
                return ResourceManager.GetString("Str_Com_Preset_Price_Print", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_Print {
            get {
                return ResourceManager.GetString("Str_Com_Preset_Print", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_PrintType {
            get {
                return ResourceManager.GetString("Str_Com_Preset_PrintType", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_PrintType_Fast {
            get {
                return ResourceManager.GetString("Str_Com_Preset_PrintType_Fast", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_PrintType_Fine {
            get {
                return ResourceManager.GetString("Str_Com_Preset_PrintType_Fine", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_PrintType_Std {
            get {
                return ResourceManager.GetString("Str_Com_Preset_PrintType_Std", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_PrintWidth {
            get {
                return ResourceManager.GetString("Str_Com_Preset_PrintWidth", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_Priority {
            get {
                return ResourceManager.GetString("Str_Com_Preset_Priority", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_Time_Index {
            get {
                return ResourceManager.GetString("Str_Com_Preset_Time_Index", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_Time_Media {
            get {
                return ResourceManager.GetString("Str_Com_Preset_Time_Media", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_Time_Print {
            get {
                return ResourceManager.GetString("Str_Com_Preset_Time_Print", resourceCulture);
            }
        }
        
        public static string Str_Com_Preset_Trimming {
            get {
                return ResourceManager.GetString("Str_Com_Preset_Trimming", resourceCulture);
            }
        }
        
        public static string Str_Com_PrinterType {
            get {
                return ResourceManager.GetString("Str_Com_PrinterType", resourceCulture);
            }
        }
        
        public static string Str_Com_Regist {
            get {
                return ResourceManager.GetString("Str_Com_Regist", resourceCulture);
            }
        }
        
        public static string Str_Com_Sales {
            get {
                return ResourceManager.GetString("Str_Com_Sales", resourceCulture);
            }
        }
        
        public static string Str_Com_Search {
            get {
                return ResourceManager.GetString("Str_Com_Search", resourceCulture);
            }
        }
        
        public static string Str_Com_Select {
            get {
                return ResourceManager.GetString("Str_Com_Select", resourceCulture);
            }
        }
        
        public static string Str_Com_SelectFile {
            get {
                return ResourceManager.GetString("Str_Com_SelectFile", resourceCulture);
            }
        }
        
        public static string Str_Com_SelectFolder {
            get {
                return ResourceManager.GetString("Str_Com_SelectFolder", resourceCulture);
            }
        }
        
        public static string Str_Com_SelectImage {
            get {
                return ResourceManager.GetString("Str_Com_SelectImage", resourceCulture);
            }
        }
        
        public static string Str_Com_Service {
            get {
                return ResourceManager.GetString("Str_Com_Service", resourceCulture);
            }
        }
        
        public static string Str_Com_SizeUnit {
            get {
                return ResourceManager.GetString("Str_Com_SizeUnit", resourceCulture);
            }
        }
        
        public static string Str_Com_Sort_FileAscending {
            get {
                return ResourceManager.GetString("Str_Com_Sort_FileAscending", resourceCulture);
            }
        }
        
        public static string Str_Com_Sort_FileDescending {
            get {
                return ResourceManager.GetString("Str_Com_Sort_FileDescending", resourceCulture);
            }
        }
        
        public static string Str_Com_Sort_PhotoDateAscending {
            get {
                return ResourceManager.GetString("Str_Com_Sort_PhotoDateAscending", resourceCulture);
            }
        }
        
        public static string Str_Com_Sort_PhotoDateDescending {
            get {
                return ResourceManager.GetString("Str_Com_Sort_PhotoDateDescending", resourceCulture);
            }
        }
        
        public static string Str_Com_SortMethod {
            get {
                return ResourceManager.GetString("Str_Com_SortMethod", resourceCulture);
            }
        }
        
        public static string Str_Com_Unit_Day {
            get {
                return ResourceManager.GetString("Str_Com_Unit_Day", resourceCulture);
            }
        }
        
        public static string Str_Com_Unit_inch {
            get {
                return ResourceManager.GetString("Str_Com_Unit_inch", resourceCulture);
            }
        }
        
        public static string Str_Com_Unit_mm {
            get {
                return ResourceManager.GetString("Str_Com_Unit_mm", resourceCulture);
            }
        }
        
        public static string Str_Com_Unit_Num {
            get {
                return ResourceManager.GetString("Str_Com_Unit_Num", resourceCulture);
            }
        }
        
        public static string Str_Com_Unit_Price {
            get {
                return ResourceManager.GetString("Str_Com_Unit_Price", resourceCulture);
            }
        }
        
        public static string Str_Com_Unit_Time {
            get {
                return ResourceManager.GetString("Str_Com_Unit_Time", resourceCulture);
            }
        }
        
        public static string Str_Com_UnitPrice {
            get {
                return ResourceManager.GetString("Str_Com_UnitPrice", resourceCulture);
            }
        }
        
        public static string Str_Com_Update {
            get {
                return ResourceManager.GetString("Str_Com_Update", resourceCulture);
            }
        }
        
        public static string Str_Com_Version {
            get {
                return ResourceManager.GetString("Str_Com_Version", resourceCulture);
            }
        }
        
        public static string Str_EditBPU {
            get {
                return ResourceManager.GetString("Str_EditBPU", resourceCulture);
            }
        }
        
        public static string Str_EditCorrect {
            get {
                return ResourceManager.GetString("Str_EditCorrect", resourceCulture);
            }
        }
        
        public static string Str_EditCorrect_APF {
            get {
                return ResourceManager.GetString("Str_EditCorrect_APF", resourceCulture);
            }
        }
        
        public static string Str_EditCorrect_APF_Brightness {
            get {
                return ResourceManager.GetString("Str_EditCorrect_APF_Brightness", resourceCulture);
            }
        }
        
        public static string Str_EditCorrect_APF_Color {
            get {
                return ResourceManager.GetString("Str_EditCorrect_APF_Color", resourceCulture);
            }
        }
        
        public static string Str_EditCorrect_APF_Scene {
            get {
                return ResourceManager.GetString("Str_EditCorrect_APF_Scene", resourceCulture);
            }
        }
        
        public static string Str_EditCorrect_APF_Sharpness {
            get {
                return ResourceManager.GetString("Str_EditCorrect_APF_Sharpness", resourceCulture);
            }
        }
        
        public static string Str_EditCorrect_AutoPhotoFine {
            get {
                return ResourceManager.GetString("Str_EditCorrect_AutoPhotoFine", resourceCulture);
            }
        }
        
        public static string Str_EditCorrect_CMYD {
            get {
                return ResourceManager.GetString("Str_EditCorrect_CMYD", resourceCulture);
            }
        }
        
        public static string Str_EditCorrect_CorrectList {
            get {
                return ResourceManager.GetString("Str_EditCorrect_CorrectList", resourceCulture);
            }
        }
        
        public static string Str_EditCorrect_Favorites {
            get {
                return ResourceManager.GetString("Str_EditCorrect_Favorites", resourceCulture);
            }
        }
        
        public static string Str_EditCorrect_Name {
            get {
                return ResourceManager.GetString("Str_EditCorrect_Name", resourceCulture);
            }
        }
        
        public static string Str_EditCorrect_SelectSample {
            get {
                return ResourceManager.GetString("Str_EditCorrect_SelectSample", resourceCulture);
            }
        }
        
        public static string Str_EditPreset {
            get {
                return ResourceManager.GetString("Str_EditPreset", resourceCulture);
            }
        }
        
        public static string Str_EditPreset_CorrectName {
            get {
                return ResourceManager.GetString("Str_EditPreset_CorrectName", resourceCulture);
            }
        }
        
        public static string Str_EditPreset_EditCorrect {
            get {
                return ResourceManager.GetString("Str_EditPreset_EditCorrect", resourceCulture);
            }
        }
        
        public static string Str_EditPreset_EditPreset {
            get {
                return ResourceManager.GetString("Str_EditPreset_EditPreset", resourceCulture);
            }
        }
        
        public static string Str_EditPreset_Favorites {
            get {
                return ResourceManager.GetString("Str_EditPreset_Favorites", resourceCulture);
            }
        }
        
        public static string Str_EditPreset_FavoritesCorrection {
            get {
                return ResourceManager.GetString("Str_EditPreset_FavoritesCorrection", resourceCulture);
            }
        }
        
        public static string Str_EditPreset_IgnoreBackPrint {
            get {
                return ResourceManager.GetString("Str_EditPreset_IgnoreBackPrint", resourceCulture);
            }
        }
        
        public static string Str_EditPreset_Preferences {
            get {
                return ResourceManager.GetString("Str_EditPreset_Preferences", resourceCulture);
            }
        }
        
        public static string Str_EditPreset_PresetList {
            get {
                return ResourceManager.GetString("Str_EditPreset_PresetList", resourceCulture);
            }
        }
        
        public static string Str_EditPreset_PresetName {
            get {
                return ResourceManager.GetString("Str_EditPreset_PresetName", resourceCulture);
            }
        }
        
        public static string Str_EditPreset_Price {
            get {
                return ResourceManager.GetString("Str_EditPreset_Price", resourceCulture);
            }
        }
        
        public static string Str_EditPreset_SameAsPaperWidth {
            get {
                return ResourceManager.GetString("Str_EditPreset_SameAsPaperWidth", resourceCulture);
            }
        }
        
        public static string Str_EditPreset_SearchPreset {
            get {
                return ResourceManager.GetString("Str_EditPreset_SearchPreset", resourceCulture);
            }
        }
        
        public static string Str_EditPreset_SetVirtualPaper {
            get {
                return ResourceManager.GetString("Str_EditPreset_SetVirtualPaper", resourceCulture);
            }
        }
        
        public static string Str_EditPreset_Time {
            get {
                return ResourceManager.GetString("Str_EditPreset_Time", resourceCulture);
            }
        }
        
        public static string Str_EditPreset_TrimDPI {
            get {
                return ResourceManager.GetString("Str_EditPreset_TrimDPI", resourceCulture);
            }
        }
        
        public static string Str_EditPreset_TrimFull {
            get {
                return ResourceManager.GetString("Str_EditPreset_TrimFull", resourceCulture);
            }
        }
        
        public static string Str_EditPreset_TrimSetting {
            get {
                return ResourceManager.GetString("Str_EditPreset_TrimSetting", resourceCulture);
            }
        }
        
        public static string Str_EditPreset_TrimWhole {
            get {
                return ResourceManager.GetString("Str_EditPreset_TrimWhole", resourceCulture);
            }
        }
        
        public static string Str_JobInput {
            get {
                return ResourceManager.GetString("Str_JobInput", resourceCulture);
            }
        }
        
        public static string Str_JobInput_Label_ImageSelect {
            get {
                return ResourceManager.GetString("Str_JobInput_Label_ImageSelect", resourceCulture);
            }
        }
        
        public static string Str_JobInput_Label_OrderInput {
            get {
                return ResourceManager.GetString("Str_JobInput_Label_OrderInput", resourceCulture);
            }
        }
        
        public static string Str_JobInput_Label_PresetSearch {
            get {
                return ResourceManager.GetString("Str_JobInput_Label_PresetSearch", resourceCulture);
            }
        }
        
        public static string Str_JobInput_Label_PresetSelect {
            get {
                return ResourceManager.GetString("Str_JobInput_Label_PresetSelect", resourceCulture);
            }
        }
        
        public static string Str_JobInput_OrderStatus {
            get {
                return ResourceManager.GetString("Str_JobInput_OrderStatus", resourceCulture);
            }
        }
        
        public static string Str_JobInput_Preview {
            get {
                return ResourceManager.GetString("Str_JobInput_Preview", resourceCulture);
            }
        }
        
        public static string Str_JobInput_SelectImage {
            get {
                return ResourceManager.GetString("Str_JobInput_SelectImage", resourceCulture);
            }
        }
        
        public static string Str_Judge_ApplyToPage {
            get {
                return ResourceManager.GetString("Str_Judge_ApplyToPage", resourceCulture);
            }
        }
        
        public static string Str_Judge_HoldCopies {
            get {
                return ResourceManager.GetString("Str_Judge_HoldCopies", resourceCulture);
            }
        }
        
        public static string Str_Judge_HoldCopiesCorrection {
            get {
                return ResourceManager.GetString("Str_Judge_HoldCopiesCorrection", resourceCulture);
            }
        }
        
        public static string Str_Judge_HoldCorrection {
            get {
                return ResourceManager.GetString("Str_Judge_HoldCorrection", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog {
            get {
                return ResourceManager.GetString("Str_JudgeDialog", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_CorrectInfo {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_CorrectInfo", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_CorrectInfo_Apf_Brightness {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_CorrectInfo_Apf_Brightness", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_CorrectInfo_Apf_Color {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_CorrectInfo_Apf_Color", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_CorrectInfo_Apf_Contrast {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_CorrectInfo_Apf_Contrast", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_CorrectInfo_Apf_Flesh {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_CorrectInfo_Apf_Flesh", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_CorrectInfo_Apf_Noise {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_CorrectInfo_Apf_Noise", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_CorrectInfo_Apf_Scene {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_CorrectInfo_Apf_Scene", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_CorrectInfo_Apf_SceneLevel {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_CorrectInfo_Apf_SceneLevel", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_CorrectInfo_Apf_Sharpness {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_CorrectInfo_Apf_Sharpness", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_CorrectInfo_Saturation {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_CorrectInfo_Saturation", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_CorrectInfo_Ymcd {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_CorrectInfo_Ymcd", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_Grid_Equally {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_Grid_Equally", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_Grid_GoldenRatioGrid {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_Grid_GoldenRatioGrid", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_Grid_GoldenSection {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_Grid_GoldenSection", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_Grid_Scale {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_Grid_Scale", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_GridType {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_GridType", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_Hold {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_Hold", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_HoldAllPage {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_HoldAllPage", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_HoldNextPage {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_HoldNextPage", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_OrderInfo_Content {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_OrderInfo_Content", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_Redeye_AutoDetection {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_Redeye_AutoDetection", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_Redeye_CorrectionMode {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_Redeye_CorrectionMode", resourceCulture);
            }
        }
        
        public static string Str_JudgeDialog_Redeye_Tooltip {
            get {
                return ResourceManager.GetString("Str_JudgeDialog_Redeye_Tooltip", resourceCulture);
            }
        }
        
        public static string Str_Luncher_Help {
            get {
                return ResourceManager.GetString("Str_Luncher_Help", resourceCulture);
            }
        }
        
        public static string Str_Luncher_Judge {
            get {
                return ResourceManager.GetString("Str_Luncher_Judge", resourceCulture);
            }
        }
        
        public static string Str_Luncher_Main {
            get {
                return ResourceManager.GetString("Str_Luncher_Main", resourceCulture);
            }
        }
        
        public static string Str_Luncher_Mnt {
            get {
                return ResourceManager.GetString("Str_Luncher_Mnt", resourceCulture);
            }
        }
        
        public static string Str_Luncher_MntEnd {
            get {
                return ResourceManager.GetString("Str_Luncher_MntEnd", resourceCulture);
            }
        }
        
        public static string Str_Luncher_MntStart {
            get {
                return ResourceManager.GetString("Str_Luncher_MntStart", resourceCulture);
            }
        }
        
        public static string Str_Luncher_Order {
            get {
                return ResourceManager.GetString("Str_Luncher_Order", resourceCulture);
            }
        }
        
        public static string Str_Luncher_Other {
            get {
                return ResourceManager.GetString("Str_Luncher_Other", resourceCulture);
            }
        }
        
        public static string Str_Luncher_Printed {
            get {
                return ResourceManager.GetString("Str_Luncher_Printed", resourceCulture);
            }
        }
        
        public static string Str_Luncher_Printer {
            get {
                return ResourceManager.GetString("Str_Luncher_Printer", resourceCulture);
            }
        }
        
        public static string Str_Luncher_Setting {
            get {
                return ResourceManager.GetString("Str_Luncher_Setting", resourceCulture);
            }
        }
        
        public static string Str_Luncher_Sum {
            get {
                return ResourceManager.GetString("Str_Luncher_Sum", resourceCulture);
            }
        }
        
        public static string Str_MainWindow {
            get {
                return ResourceManager.GetString("Str_MainWindow", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_HDDSpace {
            get {
                return ResourceManager.GetString("Str_MainWindow_HDDSpace", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Order_AcceptDate {
            get {
                return ResourceManager.GetString("Str_MainWindow_Order_AcceptDate", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Order_AcceptTime {
            get {
                return ResourceManager.GetString("Str_MainWindow_Order_AcceptTime", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Order_Cancel {
            get {
                return ResourceManager.GetString("Str_MainWindow_Order_Cancel", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Order_Comment {
            get {
                return ResourceManager.GetString("Str_MainWindow_Order_Comment", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Order_CorrectName {
            get {
                return ResourceManager.GetString("Str_MainWindow_Order_CorrectName", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Order_DeliveryDate {
            get {
                return ResourceManager.GetString("Str_MainWindow_Order_DeliveryDate", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Order_DeliveryTime {
            get {
                return ResourceManager.GetString("Str_MainWindow_Order_DeliveryTime", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Order_IndexCopy {
            get {
                return ResourceManager.GetString("Str_MainWindow_Order_IndexCopy", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Order_Interrupt {
            get {
                return ResourceManager.GetString("Str_MainWindow_Order_Interrupt", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Order_MediaCopy {
            get {
                return ResourceManager.GetString("Str_MainWindow_Order_MediaCopy", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Order_PresetName {
            get {
                return ResourceManager.GetString("Str_MainWindow_Order_PresetName", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Order_Price {
            get {
                return ResourceManager.GetString("Str_MainWindow_Order_Price", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Order_PrintCopy {
            get {
                return ResourceManager.GetString("Str_MainWindow_Order_PrintCopy", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Order_PrintedDate {
            get {
                return ResourceManager.GetString("Str_MainWindow_Order_PrintedDate", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Order_PrintedTime {
            get {
                return ResourceManager.GetString("Str_MainWindow_Order_PrintedTime", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_OrderNum {
            get {
                return ResourceManager.GetString("Str_MainWindow_OrderNum", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_PauseResume {
            get {
                return ResourceManager.GetString("Str_MainWindow_PauseResume", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_PrinterInfo {
            get {
                return ResourceManager.GetString("Str_MainWindow_PrinterInfo", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_StartStop {
            get {
                return ResourceManager.GetString("Str_MainWindow_StartStop", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Status_Error {
            get {
                return ResourceManager.GetString("Str_MainWindow_Status_Error", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Status_Hold {
            get {
                return ResourceManager.GetString("Str_MainWindow_Status_Hold", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Status_Operation {
            get {
                return ResourceManager.GetString("Str_MainWindow_Status_Operation", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Status_Pause {
            get {
                return ResourceManager.GetString("Str_MainWindow_Status_Pause", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Status_Prepare {
            get {
                return ResourceManager.GetString("Str_MainWindow_Status_Prepare", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Status_Printing {
            get {
                return ResourceManager.GetString("Str_MainWindow_Status_Printing", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_Status_Warning {
            get {
                return ResourceManager.GetString("Str_MainWindow_Status_Warning", resourceCulture);
            }
        }
        
        public static string Str_MainWindow_TotalPrintNum {
            get {
                return ResourceManager.GetString("Str_MainWindow_TotalPrintNum", resourceCulture);
            }
        }
        
        public static string Str_Msg_AppClose {
            get {
                return ResourceManager.GetString("Str_Msg_AppClose", resourceCulture);
            }
        }
        
        public static string Str_Msg_AppClose2 {
            get {
                return ResourceManager.GetString("Str_Msg_AppClose2", resourceCulture);
            }
        }
        
        public static string Str_Msg_AppClose3 {
            get {
                return ResourceManager.GetString("Str_Msg_AppClose3", resourceCulture);
            }
        }
        
        public static string Str_Msg_AppClose4 {
            get {
                return ResourceManager.GetString("Str_Msg_AppClose4", resourceCulture);
            }
        }
        
        public static string Str_Msg_AppliesAllImages {
            get {
                return ResourceManager.GetString("Str_Msg_AppliesAllImages", resourceCulture);
            }
        }
        
        public static string Str_Msg_AskConfirm {
            get {
                return ResourceManager.GetString("Str_Msg_AskConfirm", resourceCulture);
            }
        }
        
        public static string Str_Msg_CannotMoveOrder {
            get {
                return ResourceManager.GetString("Str_Msg_CannotMoveOrder", resourceCulture);
            }
        }
        
        public static string Str_Msg_CannotPrinterUpdate {
            get {
                return ResourceManager.GetString("Str_Msg_CannotPrinterUpdate", resourceCulture);
            }
        }
        
        public static string Str_Msg_CannotUpdateBackPrint {
            get {
                return ResourceManager.GetString("Str_Msg_CannotUpdateBackPrint", resourceCulture);
            }
        }
        
        public static string Str_Msg_CannotUpdatePreset {
            get {
                return ResourceManager.GetString("Str_Msg_CannotUpdatePreset", resourceCulture);
            }
        }
        
        public static string Str_Msg_CDDataFolder {
            get {
                return ResourceManager.GetString("Str_Msg_CDDataFolder", resourceCulture);
            }
        }
        
        public static string Str_Msg_CDReWrite {
            get {
                return ResourceManager.GetString("Str_Msg_CDReWrite", resourceCulture);
            }
        }
        
        public static string Str_Msg_CDWrite {
            get {
                return ResourceManager.GetString("Str_Msg_CDWrite", resourceCulture);
            }
        }
        
        public static string Str_Msg_CDWriteError {
            get {
                return ResourceManager.GetString("Str_Msg_CDWriteError", resourceCulture);
            }
        }
        
        public static string Str_Msg_CDWrote {
            get {
                return ResourceManager.GetString("Str_Msg_CDWrote", resourceCulture);
            }
        }
        
        public static string Str_Msg_Clear {
            get {
                return ResourceManager.GetString("Str_Msg_Clear", resourceCulture);
            }
        }
        
        public static string Str_Msg_ClearCorrection {
            get {
                return ResourceManager.GetString("Str_Msg_ClearCorrection", resourceCulture);
            }
        }
        
        public static string Str_Msg_Confirm {
            get {
                return ResourceManager.GetString("Str_Msg_Confirm", resourceCulture);
            }
        }
        
        public static string Str_Msg_ConfirmApply {
            get {
                return ResourceManager.GetString("Str_Msg_ConfirmApply", resourceCulture);
            }
        }
        
        public static string Str_Msg_CopyCorrection {
            get {
                return ResourceManager.GetString("Str_Msg_CopyCorrection", resourceCulture);
            }
        }
        
        public static string Str_Msg_CopyPreset {
            get {
                return ResourceManager.GetString("Str_Msg_CopyPreset", resourceCulture);
            }
        }
        
        public static string Str_Msg_Delete {
            get {
                return ResourceManager.GetString("Str_Msg_Delete", resourceCulture);
            }
        }
        
        public static string Str_Msg_DeleteDivesionOrder {
            get {
                return ResourceManager.GetString("Str_Msg_DeleteDivesionOrder", resourceCulture);
            }
        }
        
        public static string Str_Msg_DeleteItem {
            get {
                return ResourceManager.GetString("Str_Msg_DeleteItem", resourceCulture);
            }
        }
        
        public static string Str_Msg_DeletePreset {
            get {
                return ResourceManager.GetString("Str_Msg_DeletePreset", resourceCulture);
            }
        }
        
        public static string Str_Msg_DeletingOrder {
            get {
                return ResourceManager.GetString("Str_Msg_DeletingOrder", resourceCulture);
            }
        }
        
        public static string Str_Msg_Discard {
            get {
                return ResourceManager.GetString("Str_Msg_Discard", resourceCulture);
            }
        }
        
        public static string Str_Msg_DivisionOrder {
            get {
                return ResourceManager.GetString("Str_Msg_DivisionOrder", resourceCulture);
            }
        }
        
        public static string Str_Msg_DoExport {
            get {
                return ResourceManager.GetString("Str_Msg_DoExport", resourceCulture);
            }
        }
        
        public static string Str_Msg_DoImport {
            get {
                return ResourceManager.GetString("Str_Msg_DoImport", resourceCulture);
            }
        }
        
        public static string Str_Msg_EjectError {
            get {
                return ResourceManager.GetString("Str_Msg_EjectError", resourceCulture);
            }
        }
        
        public static string Str_Msg_Exporting {
            get {
                return ResourceManager.GetString("Str_Msg_Exporting", resourceCulture);
            }
        }
        
        public static string Str_Msg_ExportOrder {
            get {
                return ResourceManager.GetString("Str_Msg_ExportOrder", resourceCulture);
            }
        }
        
        public static string Str_Msg_ExportPreset {
            get {
                return ResourceManager.GetString("Str_Msg_ExportPreset", resourceCulture);
            }
        }
        
        public static string Str_Msg_FailedExport {
            get {
                return ResourceManager.GetString("Str_Msg_FailedExport", resourceCulture);
            }
        }
        
        public static string Str_Msg_FailedUpdateDB {
            get {
                return ResourceManager.GetString("Str_Msg_FailedUpdateDB", resourceCulture);
            }
        }
        
        public static string Str_Msg_FileCopy {
            get {
                return ResourceManager.GetString("Str_Msg_FileCopy", resourceCulture);
            }
        }
        
        public static string Str_Msg_Import {
            get {
                return ResourceManager.GetString("Str_Msg_Import", resourceCulture);
            }
        }
        
        public static string Str_Msg_ImportCheck {
            get {
                return ResourceManager.GetString("Str_Msg_ImportCheck", resourceCulture);
            }
        }
        
        public static string Str_Msg_Importing {
            get {
                return ResourceManager.GetString("Str_Msg_Importing", resourceCulture);
            }
        }
        
        public static string Str_Msg_InvalidCharacter {
            get {
                return ResourceManager.GetString("Str_Msg_InvalidCharacter", resourceCulture);
            }
        }
        
        public static string Str_Msg_InvalidRange {
            get {
                return ResourceManager.GetString("Str_Msg_InvalidRange", resourceCulture);
            }
        }
        
        public static string Str_Msg_InvalidValue {
            get {
                return ResourceManager.GetString("Str_Msg_InvalidValue", resourceCulture);
            }
        }
        
        public static string Str_Msg_JobCancel {
            get {
                return ResourceManager.GetString("Str_Msg_JobCancel", resourceCulture);
            }
        }
        
        public static string Str_Msg_JobDelete {
            get {
                return ResourceManager.GetString("Str_Msg_JobDelete", resourceCulture);
            }
        }
        
        public static string Str_Msg_JobInterrupt {
            get {
                return ResourceManager.GetString("Str_Msg_JobInterrupt", resourceCulture);
            }
        }
        
        public static string Str_Msg_Judge_AllApply {
            get {
                return ResourceManager.GetString("Str_Msg_Judge_AllApply", resourceCulture);
            }
        }
        
        public static string Str_Msg_MediaEject {
            get {
                return ResourceManager.GetString("Str_Msg_MediaEject", resourceCulture);
            }
        }
        
        public static string Str_Msg_MediaEjectWarning {
            get {
                return ResourceManager.GetString("Str_Msg_MediaEjectWarning", resourceCulture);
            }
        }
        
        public static string Str_Msg_NotChangeablePreset {
            get {
                return ResourceManager.GetString("Str_Msg_NotChangeablePreset", resourceCulture);
            }
        }
        
        public static string Str_Msg_NotFoundPath {
            get {
                return ResourceManager.GetString("Str_Msg_NotFoundPath", resourceCulture);
            }
        }
        
        public static string Str_Msg_OrderUneditable {
            get {
                return ResourceManager.GetString("Str_Msg_OrderUneditable", resourceCulture);
            }
        }
        
        public static string Str_Msg_PauseResume {
            get {
                return ResourceManager.GetString("Str_Msg_PauseResume", resourceCulture);
            }
        }
        
        public static string Str_Msg_PrintCheck {
            get {
                return ResourceManager.GetString("Str_Msg_PrintCheck", resourceCulture);
            }
        }
        
        public static string Str_Msg_Reboot {
            get {
                return ResourceManager.GetString("Str_Msg_Reboot", resourceCulture);
            }
        }
        
        public static string Str_Msg_RegistCancel {
            get {
                return ResourceManager.GetString("Str_Msg_RegistCancel", resourceCulture);
            }
        }
        
        public static string Str_Msg_RegisteredOrder {
            get {
                return ResourceManager.GetString("Str_Msg_RegisteredOrder", resourceCulture);
            }
        }
        
        public static string Str_Msg_RetryJudge {
            get {
                return ResourceManager.GetString("Str_Msg_RetryJudge", resourceCulture);
            }
        }
        
        public static string Str_Msg_SaveCorrection {
            get {
                return ResourceManager.GetString("Str_Msg_SaveCorrection", resourceCulture);
            }
        }
        
        public static string Str_Msg_SelectFolder {
            get {
                return ResourceManager.GetString("Str_Msg_SelectFolder", resourceCulture);
            }
        }
        
        public static string Str_Msg_SelectFolderValidate {
            get {
                return ResourceManager.GetString("Str_Msg_SelectFolderValidate", resourceCulture);
            }
        }
        
        public static string Str_Msg_SelectHotFolder {
            get {
                return ResourceManager.GetString("Str_Msg_SelectHotFolder", resourceCulture);
            }
        }
        
        public static string Str_Msg_SelectOrderFolder {
            get {
                return ResourceManager.GetString("Str_Msg_SelectOrderFolder", resourceCulture);
            }
        }
        
        public static string Str_Msg_SetupCancel {
            get {
                return ResourceManager.GetString("Str_Msg_SetupCancel", resourceCulture);
            }
        }
        
        public static string Str_Msg_TrashDivesionOrder {
            get {
                return ResourceManager.GetString("Str_Msg_TrashDivesionOrder", resourceCulture);
            }
        }
        
        public static string Str_Msg_TwainError {
            get {
                return ResourceManager.GetString("Str_Msg_TwainError", resourceCulture);
            }
        }
        
        public static string Str_Msg_UnreasonableSettings {
            get {
                return ResourceManager.GetString("Str_Msg_UnreasonableSettings", resourceCulture);
            }
        }
        
        public static string Str_Msg_Update_Correction {
            get {
                return ResourceManager.GetString("Str_Msg_Update_Correction", resourceCulture);
            }
        }
        
        public static string Str_Msg_Update_Preset {
            get {
                return ResourceManager.GetString("Str_Msg_Update_Preset", resourceCulture);
            }
        }
        
        public static string Str_Msg_UpdateAllPrintCopies {
            get {
                return ResourceManager.GetString("Str_Msg_UpdateAllPrintCopies", resourceCulture);
            }
        }
        
        public static string Str_Msg_UpdateChanges {
            get {
                return ResourceManager.GetString("Str_Msg_UpdateChanges", resourceCulture);
            }
        }
        
        public static string Str_Msg_UpdateOrder {
            get {
                return ResourceManager.GetString("Str_Msg_UpdateOrder", resourceCulture);
            }
        }
        
        public static string Str_OrderDivision_Caution {
            get {
                return ResourceManager.GetString("Str_OrderDivision_Caution", resourceCulture);
            }
        }
        
        public static string Str_OrderDivision_CopyCorr {
            get {
                return ResourceManager.GetString("Str_OrderDivision_CopyCorr", resourceCulture);
            }
        }
        
        public static string Str_OrderDivision_CopyNum {
            get {
                return ResourceManager.GetString("Str_OrderDivision_CopyNum", resourceCulture);
            }
        }
        
        public static string Str_Preview {
            get {
                return ResourceManager.GetString("Str_Preview", resourceCulture);
            }
        }
        
        public static string Str_Preview_Copies {
            get {
                return ResourceManager.GetString("Str_Preview_Copies", resourceCulture);
            }
        }
        
        public static string Str_PrintedOrder {
            get {
                return ResourceManager.GetString("Str_PrintedOrder", resourceCulture);
            }
        }
        
        public static string Str_PrintedOrder_Delete {
            get {
                return ResourceManager.GetString("Str_PrintedOrder_Delete", resourceCulture);
            }
        }
        
        public static string Str_PrintedOrder_NotNewOrderID {
            get {
                return ResourceManager.GetString("Str_PrintedOrder_NotNewOrderID", resourceCulture);
            }
        }
        
        public static string Str_PrintedOrder_Search {
            get {
                return ResourceManager.GetString("Str_PrintedOrder_Search", resourceCulture);
            }
        }
        
        public static string Str_PrintedOrder_SetReprint {
            get {
                return ResourceManager.GetString("Str_PrintedOrder_SetReprint", resourceCulture);
            }
        }
        
        public static string Str_PrintedOrder_UnsetReprint {
            get {
                return ResourceManager.GetString("Str_PrintedOrder_UnsetReprint", resourceCulture);
            }
        }
        
        public static string Str_PrinterModelList {
            get {
                return ResourceManager.GetString("Str_PrinterModelList", resourceCulture);
            }
        }
        
        public static string Str_Setup {
            get {
                return ResourceManager.GetString("Str_Setup", resourceCulture);
            }
        }
        
        public static string Str_Setup_About {
            get {
                return ResourceManager.GetString("Str_Setup_About", resourceCulture);
            }
        }
        
        public static string Str_Setup_AreaBackPrint {
            get {
                return ResourceManager.GetString("Str_Setup_AreaBackPrint", resourceCulture);
            }
        }
        
        public static string Str_Setup_AreaColorManage {
            get {
                return ResourceManager.GetString("Str_Setup_AreaColorManage", resourceCulture);
            }
        }
        
        public static string Str_Setup_AreaCommand {
            get {
                return ResourceManager.GetString("Str_Setup_AreaCommand", resourceCulture);
            }
        }
        
        public static string Str_Setup_AreaCorrect {
            get {
                return ResourceManager.GetString("Str_Setup_AreaCorrect", resourceCulture);
            }
        }
        
        public static string Str_Setup_AreaEtc {
            get {
                return ResourceManager.GetString("Str_Setup_AreaEtc", resourceCulture);
            }
        }
        
        public static string Str_Setup_AreaFontPrint {
            get {
                return ResourceManager.GetString("Str_Setup_AreaFontPrint", resourceCulture);
            }
        }
        
        public static string Str_Setup_AreaHotFolder {
            get {
                return ResourceManager.GetString("Str_Setup_AreaHotFolder", resourceCulture);
            }
        }
        
        public static string Str_Setup_AreaIndex {
            get {
                return ResourceManager.GetString("Str_Setup_AreaIndex", resourceCulture);
            }
        }
        
        public static string Str_Setup_AreaJudge {
            get {
                return ResourceManager.GetString("Str_Setup_AreaJudge", resourceCulture);
            }
        }
        
        public static string Str_Setup_AreaOrder {
            get {
                return ResourceManager.GetString("Str_Setup_AreaOrder", resourceCulture);
            }
        }
        
        public static string Str_Setup_AreaPreset {
            get {
                return ResourceManager.GetString("Str_Setup_AreaPreset", resourceCulture);
            }
        }
        
        public static string Str_Setup_AreaPrinter {
            get {
                return ResourceManager.GetString("Str_Setup_AreaPrinter", resourceCulture);
            }
        }
        
        public static string Str_Setup_AreaShortCut {
            get {
                return ResourceManager.GetString("Str_Setup_AreaShortCut", resourceCulture);
            }
        }
        
        public static string Str_Setup_AreaSum {
            get {
                return ResourceManager.GetString("Str_Setup_AreaSum", resourceCulture);
            }
        }
        
        public static string Str_Setup_BackPrint {
            get {
                return ResourceManager.GetString("Str_Setup_BackPrint", resourceCulture);
            }
        }
        
        public static string Str_Setup_BackPrint_Comment {
            get {
                return ResourceManager.GetString("Str_Setup_BackPrint_Comment", resourceCulture);
            }
        }
        
        public static string Str_Setup_BackPrint_ContactID {
            get {
                return ResourceManager.GetString("Str_Setup_BackPrint_ContactID", resourceCulture);
            }
        }
        
        public static string Str_Setup_BackPrint_CorrectInfo {
            get {
                return ResourceManager.GetString("Str_Setup_BackPrint_CorrectInfo", resourceCulture);
            }
        }
        
        public static string Str_Setup_BackPrint_CorrectInfo2 {
            get {
                return ResourceManager.GetString("Str_Setup_BackPrint_CorrectInfo2", resourceCulture);
            }
        }
        
        public static string Str_Setup_BackPrint_Custom {
            get {
                return ResourceManager.GetString("Str_Setup_BackPrint_Custom", resourceCulture);
            }
        }
        
        public static string Str_Setup_BackPrint_DpofSetting {
            get {
                return ResourceManager.GetString("Str_Setup_BackPrint_DpofSetting", resourceCulture);
            }
        }
        
        public static string Str_Setup_BackPrint_ExifInfo {
            get {
                return ResourceManager.GetString("Str_Setup_BackPrint_ExifInfo", resourceCulture);
            }
        }
        
        public static string Str_Setup_BackPrint_FileName {
            get {
                return ResourceManager.GetString("Str_Setup_BackPrint_FileName", resourceCulture);
            }
        }
        
        public static string Str_Setup_BackPrint_OrderID {
            get {
                return ResourceManager.GetString("Str_Setup_BackPrint_OrderID", resourceCulture);
            }
        }
        
        public static string Str_Setup_BackPrintFrame {
            get {
                return ResourceManager.GetString("Str_Setup_BackPrintFrame", resourceCulture);
            }
        }
        
        public static string Str_Setup_BackprintLine1 {
            get {
                return ResourceManager.GetString("Str_Setup_BackprintLine1", resourceCulture);
            }
        }
        
        public static string Str_Setup_BackprintLine2 {
            get {
                return ResourceManager.GetString("Str_Setup_BackprintLine2", resourceCulture);
            }
        }
        
        public static string Str_Setup_BackprintList {
            get {
                return ResourceManager.GetString("Str_Setup_BackprintList", resourceCulture);
            }
        }
        
        public static string Str_Setup_BackPrintName {
            get {
                return ResourceManager.GetString("Str_Setup_BackPrintName", resourceCulture);
            }
        }
        
        public static string Str_Setup_CopyClipboard {
            get {
                return ResourceManager.GetString("Str_Setup_CopyClipboard", resourceCulture);
            }
        }
        
        public static string Str_Setup_CorrectionView {
            get {
                return ResourceManager.GetString("Str_Setup_CorrectionView", resourceCulture);
            }
        }
        
        public static string Str_Setup_CorrViewMode1 {
            get {
                return ResourceManager.GetString("Str_Setup_CorrViewMode1", resourceCulture);
            }
        }
        
        public static string Str_Setup_CorrViewMode2 {
            get {
                return ResourceManager.GetString("Str_Setup_CorrViewMode2", resourceCulture);
            }
        }
        
        public static string Str_Setup_DoRedeyeDetection {
            get {
                return ResourceManager.GetString("Str_Setup_DoRedeyeDetection", resourceCulture);
            }
        }
        
        public static string Str_Setup_DVDDrive {
            get {
                return ResourceManager.GetString("Str_Setup_DVDDrive", resourceCulture);
            }
        }
        
        public static string Str_Setup_EditBackPrint {
            get {
                return ResourceManager.GetString("Str_Setup_EditBackPrint", resourceCulture);
            }
        }
        
        public static string Str_Setup_EditCorrect {
            get {
                return ResourceManager.GetString("Str_Setup_EditCorrect", resourceCulture);
            }
        }
        
        public static string Str_Setup_EditPreset {
            get {
                return ResourceManager.GetString("Str_Setup_EditPreset", resourceCulture);
            }
        }
        
        public static string Str_Setup_Export {
            get {
                return ResourceManager.GetString("Str_Setup_Export", resourceCulture);
            }
        }
        
        public static string Str_Setup_ExportFolder {
            get {
                return ResourceManager.GetString("Str_Setup_ExportFolder", resourceCulture);
            }
        }
        
        public static string Str_Setup_ExportPrefix {
            get {
                return ResourceManager.GetString("Str_Setup_ExportPrefix", resourceCulture);
            }
        }
        
        public static string Str_Setup_ExportProfile {
            get {
                return ResourceManager.GetString("Str_Setup_ExportProfile", resourceCulture);
            }
        }
        
        public static string Str_Setup_FrontPrint {
            get {
                return ResourceManager.GetString("Str_Setup_FrontPrint", resourceCulture);
            }
        }
        
        public static string Str_Setup_FrontPrintColor {
            get {
                return ResourceManager.GetString("Str_Setup_FrontPrintColor", resourceCulture);
            }
        }
        
        public static string Str_Setup_FrontPrintFormat {
            get {
                return ResourceManager.GetString("Str_Setup_FrontPrintFormat", resourceCulture);
            }
        }
        
        public static string Str_Setup_FrontPrintSize {
            get {
                return ResourceManager.GetString("Str_Setup_FrontPrintSize", resourceCulture);
            }
        }
        
        public static string Str_Setup_GetSystemInfo {
            get {
                return ResourceManager.GetString("Str_Setup_GetSystemInfo", resourceCulture);
            }
        }
        
        public static string Str_Setup_ImageSelectMethod {
            get {
                return ResourceManager.GetString("Str_Setup_ImageSelectMethod", resourceCulture);
            }
        }
        
        public static string Str_Setup_Index_Icon {
            get {
                return ResourceManager.GetString("Str_Setup_Index_Icon", resourceCulture);
            }
        }
        
        public static string Str_Setup_Index_Orientation {
            get {
                return ResourceManager.GetString("Str_Setup_Index_Orientation", resourceCulture);
            }
        }
        
        public static string Str_Setup_Index_Text {
            get {
                return ResourceManager.GetString("Str_Setup_Index_Text", resourceCulture);
            }
        }
        
        public static string Str_Setup_IndexReflectCorrection {
            get {
                return ResourceManager.GetString("Str_Setup_IndexReflectCorrection", resourceCulture);
            }
        }
        
        public static string Str_Setup_IndexUseThumb {
            get {
                return ResourceManager.GetString("Str_Setup_IndexUseThumb", resourceCulture);
            }
        }
        
        public static string Str_Setup_InputProfile {
            get {
                return ResourceManager.GetString("Str_Setup_InputProfile", resourceCulture);
            }
        }
        
        public static string Str_Setup_Judge_CM {
            get {
                return ResourceManager.GetString("Str_Setup_Judge_CM", resourceCulture);
            }
        }
        
        public static string Str_Setup_Judge_Darken {
            get {
                return ResourceManager.GetString("Str_Setup_Judge_Darken", resourceCulture);
            }
        }
        
        public static string Str_Setup_Judge_FrameNum {
            get {
                return ResourceManager.GetString("Str_Setup_Judge_FrameNum", resourceCulture);
            }
        }
        
        public static string Str_Setup_Judge_Range {
            get {
                return ResourceManager.GetString("Str_Setup_Judge_Range", resourceCulture);
            }
        }
        
        public static string Str_Setup_Judge_Thumb {
            get {
                return ResourceManager.GetString("Str_Setup_Judge_Thumb", resourceCulture);
            }
        }
        
        public static string Str_Setup_JudgeShortCutKeyType {
            get {
                return ResourceManager.GetString("Str_Setup_JudgeShortCutKeyType", resourceCulture);
            }
        }
        
        public static string Str_Setup_JudgeWarnLowResolution {
            get {
                return ResourceManager.GetString("Str_Setup_JudgeWarnLowResolution", resourceCulture);
            }
        }
        
        public static string Str_Setup_Media {
            get {
                return ResourceManager.GetString("Str_Setup_Media", resourceCulture);
            }
        }
        
        public static string Str_Setup_MediaOutputDir {
            get {
                return ResourceManager.GetString("Str_Setup_MediaOutputDir", resourceCulture);
            }
        }
        
        public static string Str_Setup_MediaWirteTime {
            get {
                return ResourceManager.GetString("Str_Setup_MediaWirteTime", resourceCulture);
            }
        }
        
        public static string Str_Setup_MonitorProfile {
            get {
                return ResourceManager.GetString("Str_Setup_MonitorProfile", resourceCulture);
            }
        }
        
        public static string Str_Setup_OrderAutoEject {
            get {
                return ResourceManager.GetString("Str_Setup_OrderAutoEject", resourceCulture);
            }
        }
        
        public static string Str_Setup_OrderFixInputDPI {
            get {
                return ResourceManager.GetString("Str_Setup_OrderFixInputDPI", resourceCulture);
            }
        }
        
        public static string Str_Setup_OrderInitStatus {
            get {
                return ResourceManager.GetString("Str_Setup_OrderInitStatus", resourceCulture);
            }
        }
        
        public static string Str_Setup_OrderInitStatusBG {
            get {
                return ResourceManager.GetString("Str_Setup_OrderInitStatusBG", resourceCulture);
            }
        }
        
        public static string Str_Setup_OrderPrintSheet {
            get {
                return ResourceManager.GetString("Str_Setup_OrderPrintSheet", resourceCulture);
            }
        }
        
        public static string Str_Setup_OrderPriority {
            get {
                return ResourceManager.GetString("Str_Setup_OrderPriority", resourceCulture);
            }
        }
        
        public static string Str_Setup_OrderSaveDays {
            get {
                return ResourceManager.GetString("Str_Setup_OrderSaveDays", resourceCulture);
            }
        }
        
        public static string Str_Setup_OrderSaveFolder {
            get {
                return ResourceManager.GetString("Str_Setup_OrderSaveFolder", resourceCulture);
            }
        }
        
        public static string Str_Setup_OrderSortEnable {
            get {
                return ResourceManager.GetString("Str_Setup_OrderSortEnable", resourceCulture);
            }
        }
        
        public static string Str_Setup_OrderSortProcess {
            get {
                return ResourceManager.GetString("Str_Setup_OrderSortProcess", resourceCulture);
            }
        }
        
        public static string Str_Setup_OrderSortTime {
            get {
                return ResourceManager.GetString("Str_Setup_OrderSortTime", resourceCulture);
            }
        }
        
        public static string Str_Setup_OrderVirtualInputDPI {
            get {
                return ResourceManager.GetString("Str_Setup_OrderVirtualInputDPI", resourceCulture);
            }
        }
        
        public static string Str_Setup_SavePrinterName {
            get {
                return ResourceManager.GetString("Str_Setup_SavePrinterName", resourceCulture);
            }
        }
        
        public static string Str_Setup_SumByMonth {
            get {
                return ResourceManager.GetString("Str_Setup_SumByMonth", resourceCulture);
            }
        }
        
        public static string Str_Setup_SumDaily {
            get {
                return ResourceManager.GetString("Str_Setup_SumDaily", resourceCulture);
            }
        }
        
        public static string Str_Setup_SumDay {
            get {
                return ResourceManager.GetString("Str_Setup_SumDay", resourceCulture);
            }
        }
        
        public static string Str_Setup_SumEachYear {
            get {
                return ResourceManager.GetString("Str_Setup_SumEachYear", resourceCulture);
            }
        }
        
        public static string Str_Setup_SumMonth {
            get {
                return ResourceManager.GetString("Str_Setup_SumMonth", resourceCulture);
            }
        }
        
        public static string Str_Setup_SumPeriod {
            get {
                return ResourceManager.GetString("Str_Setup_SumPeriod", resourceCulture);
            }
        }
        
        public static string Str_Setup_SumRevaluation {
            get {
                return ResourceManager.GetString("Str_Setup_SumRevaluation", resourceCulture);
            }
        }
        
        public static string Str_Setup_SumRounding {
            get {
                return ResourceManager.GetString("Str_Setup_SumRounding", resourceCulture);
            }
        }
        
        public static string Str_Setup_SumRounds {
            get {
                return ResourceManager.GetString("Str_Setup_SumRounds", resourceCulture);
            }
        }
        
        public static string Str_Setup_SumTax {
            get {
                return ResourceManager.GetString("Str_Setup_SumTax", resourceCulture);
            }
        }
        
        public static string Str_Setup_SumTaxIncl {
            get {
                return ResourceManager.GetString("Str_Setup_SumTaxIncl", resourceCulture);
            }
        }
        
        public static string Str_Setup_SumTaxOut {
            get {
                return ResourceManager.GetString("Str_Setup_SumTaxOut", resourceCulture);
            }
        }
        
        public static string Str_Setup_SumTaxRate {
            get {
                return ResourceManager.GetString("Str_Setup_SumTaxRate", resourceCulture);
            }
        }
        
        public static string Str_Setup_SumTaxType {
            get {
                return ResourceManager.GetString("Str_Setup_SumTaxType", resourceCulture);
            }
        }
        
        public static string Str_Setup_SumTrunc {
            get {
                return ResourceManager.GetString("Str_Setup_SumTrunc", resourceCulture);
            }
        }
        
        public static string Str_Setup_SysInfo {
            get {
                return ResourceManager.GetString("Str_Setup_SysInfo", resourceCulture);
            }
        }
        
        public static string Str_Setup_TabApp1 {
            get {
                return ResourceManager.GetString("Str_Setup_TabApp1", resourceCulture);
            }
        }
        
        public static string Str_Setup_TabClient1 {
            get {
                return ResourceManager.GetString("Str_Setup_TabClient1", resourceCulture);
            }
        }
        
        public static string Str_Setup_TabPrint1 {
            get {
                return ResourceManager.GetString("Str_Setup_TabPrint1", resourceCulture);
            }
        }
        
        public static string Str_Setup_TabPrint2 {
            get {
                return ResourceManager.GetString("Str_Setup_TabPrint2", resourceCulture);
            }
        }
        
        public static string Str_Setup_UseOrderSave {
            get {
                return ResourceManager.GetString("Str_Setup_UseOrderSave", resourceCulture);
            }
        }
        
        public static string Str_Setup_WorkProfile {
            get {
                return ResourceManager.GetString("Str_Setup_WorkProfile", resourceCulture);
            }
        }
        
        public static string Str_Sum {
            get {
                return ResourceManager.GetString("Str_Sum", resourceCulture);
            }
        }
        
        public static string Str_Sum_AllService {
            get {
                return ResourceManager.GetString("Str_Sum_AllService", resourceCulture);
            }
        }
        
        public static string Str_Sum_Filter_ExportFile {
            get {
                return ResourceManager.GetString("Str_Sum_Filter_ExportFile", resourceCulture);
            }
        }
        
        public static string Str_Sum_SumMethod {
            get {
                return ResourceManager.GetString("Str_Sum_SumMethod", resourceCulture);
            }
        }
        
        public static string Str_Sum_SumPeriod {
            get {
                return ResourceManager.GetString("Str_Sum_SumPeriod", resourceCulture);
            }
        }
        
        public static string Str_Sum_TotalMedia {
            get {
                return ResourceManager.GetString("Str_Sum_TotalMedia", resourceCulture);
            }
        }
        
        public static string Str_Sum_TotalPrint {
            get {
                return ResourceManager.GetString("Str_Sum_TotalPrint", resourceCulture);
            }
        }
        
        public static string Str_Sum_TotalSales {
            get {
                return ResourceManager.GetString("Str_Sum_TotalSales", resourceCulture);
            }
        }
        
        public static string Str_ThumbnailView {
            get {
                return ResourceManager.GetString("Str_ThumbnailView", resourceCulture);
            }
        }
        
        public static string Str_ThumbnailView_AllSelect {
            get {
                return ResourceManager.GetString("Str_ThumbnailView_AllSelect", resourceCulture);
            }
        }
        
        public static string Str_ThumbnailView_Release {
            get {
                return ResourceManager.GetString("Str_ThumbnailView_Release", resourceCulture);
            }
        }
        
        public static string Str_ThumbnailView_Select {
            get {
                return ResourceManager.GetString("Str_ThumbnailView_Select", resourceCulture);
            }
        }
        
        public static string Str_ThumbnailView_SelectFileNum {
            get {
                return ResourceManager.GetString("Str_ThumbnailView_SelectFileNum", resourceCulture);
            }
        }
        
        public static string Str_TreeView_FileName {
            get {
                return ResourceManager.GetString("Str_TreeView_FileName", resourceCulture);
            }
        }
        
        public static string Str_TreeView_LastWriteTime {
            get {
                return ResourceManager.GetString("Str_TreeView_LastWriteTime", resourceCulture);
            }
        }
        
        public static string Str_Twain_Scan {
            get {
                return ResourceManager.GetString("Str_Twain_Scan", resourceCulture);
            }
        }
        
        public static string Str_Twain_Twain {
            get {
                return ResourceManager.GetString("Str_Twain_Twain", resourceCulture);
            }
        }
    }
}
