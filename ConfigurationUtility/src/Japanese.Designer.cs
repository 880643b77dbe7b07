namespace ConfigurationUtility {
    /// <summary>
    ///   指定された厳密に型指定されたリソース クラスです。エントリごとに文字列のルックアップを
    ///   実行する、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Japanese {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Japanese() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ConfigurationUtility.Japanese", typeof(Japanese).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   このクラスを使用して、型付けされたすべてのリソース ルックアップをオーバーライドします。
        ///   現在のスレッドの CurrentUICulture プロパティを
        ///   すべてのリソース ルックアップで使用されるカルチャにオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AboutBox_Form {
            get {
                return ResourceManager.GetString("AboutBox_Form", resourceCulture);
            }
        }
        
        internal static string AddDeviceName_Form {
            get {
                return ResourceManager.GetString("AddDeviceName_Form", resourceCulture);
            }
        }
        
        internal static string AddDeviceName_lbAddDeviceName1 {
            get {
                return ResourceManager.GetString("AddDeviceName_lbAddDeviceName1", resourceCulture);
            }
        }
        
        internal static string ChangeIPPort_Form {
            get {
                return ResourceManager.GetString("ChangeIPPort_Form", resourceCulture);
            }
        }
        
        internal static string ChangeLogs_chkDetails {
            get {
                return ResourceManager.GetString("ChangeLogs_chkDetails", resourceCulture);
            }
        }
        
        internal static string ChangeLogs_chkLogOutput {
            get {
                return ResourceManager.GetString("ChangeLogs_chkLogOutput", resourceCulture);
            }
        }
        
        internal static string ChangeLogs_Form {
            get {
                return ResourceManager.GetString("ChangeLogs_Form", resourceCulture);
            }
        }
        
        internal static string ChangeLogs_lbChangeLogs1 {
            get {
                return ResourceManager.GetString("ChangeLogs_lbChangeLogs1", resourceCulture);
            }
        }
        
        internal static string ChangeLogs_lbLogFilePath {
            get {
                return ResourceManager.GetString("ChangeLogs_lbLogFilePath", resourceCulture);
            }
        }
        
        internal static string ChangeLogs_lbLogSize {
            get {
                return ResourceManager.GetString("ChangeLogs_lbLogSize", resourceCulture);
            }
        }
        
        internal static string Common_AddDrawerForm {
            get {
                return ResourceManager.GetString("Common_AddDrawerForm", resourceCulture);
            }
        }
        
        internal static string Common_AddPrinterForm {
            get {
                return ResourceManager.GetString("Common_AddPrinterForm", resourceCulture);
            }
        }
        
        internal static string Common_btnAdd {
            get {
                return ResourceManager.GetString("Common_btnAdd", resourceCulture);
            }
        }
        
        internal static string Common_btnBack {
            get {
                return ResourceManager.GetString("Common_btnBack", resourceCulture);
            }
        }
        
        internal static string Common_btnBrowse {
            get {
                return ResourceManager.GetString("Common_btnBrowse", resourceCulture);
            }
        }
        
        internal static string Common_btnCancel {
            get {
                return ResourceManager.GetString("Common_btnCancel", resourceCulture);
            }
        }
        
        internal static string Common_btnFinish {
            get {
                return ResourceManager.GetString("Common_btnFinish", resourceCulture);
            }
        }
        
        internal static string Common_btnIPSet {
            get {
                return ResourceManager.GetString("Common_btnIPSet", resourceCulture);
            }
        }
        
        internal static string Common_btnNext {
            get {
                return ResourceManager.GetString("Common_btnNext", resourceCulture);
            }
        }
        
        internal static string Common_btnOk {
            get {
                return ResourceManager.GetString("Common_btnOk", resourceCulture);
            }
        }
        
        internal static string Common_chkCheckResponse {
            get {
                return ResourceManager.GetString("Common_chkCheckResponse", resourceCulture);
            }
        }
        
        internal static string Common_chkMapResolution {
            get {
                return ResourceManager.GetString("Common_chkMapResolution", resourceCulture);
            }
        }
        
        internal static string Common_chkPin3 {
            get {
                return ResourceManager.GetString("Common_chkPin3", resourceCulture);
            }
        }
        
        internal static string Common_groupSetBitmapMode {
            get {
                return ResourceManager.GetString("Common_groupSetBitmapMode", resourceCulture);
            }
        }
        
        internal static string Common_lbAddDevice {
            get {
                return ResourceManager.GetString("Common_lbAddDevice", resourceCulture);
            }
        }
        
        internal static string Common_lbAddDrawer1 {
            get {
                return ResourceManager.GetString("Common_lbAddDrawer1", resourceCulture);
            }
        }
        
        internal static string Common_lbAddDrawer2 {
            get {
                return ResourceManager.GetString("Common_lbAddDrawer2", resourceCulture);
            }
        }
        
        internal static string Common_lbBaudRate {
            get {
                return ResourceManager.GetString("Common_lbBaudRate", resourceCulture);
            }
        }
        
        internal static string Common_lbCodeSet {
            get {
                return ResourceManager.GetString("Common_lbCodeSet", resourceCulture);
            }
        }
        
        internal static string Common_lbHandShake {
            get {
                return ResourceManager.GetString("Common_lbHandShake", resourceCulture);
            }
        }
        
        internal static string Common_lbIPAddr {
            get {
                return ResourceManager.GetString("Common_lbIPAddr", resourceCulture);
            }
        }
        
        internal static string Common_lbLanguageModel {
            get {
                return ResourceManager.GetString("Common_lbLanguageModel", resourceCulture);
            }
        }
        
        internal static string Common_lbLogicalName {
            get {
                return ResourceManager.GetString("Common_lbLogicalName", resourceCulture);
            }
        }
        
        internal static string Common_lbParity {
            get {
                return ResourceManager.GetString("Common_lbParity", resourceCulture);
            }
        }
        
        internal static string Common_lbPin3StatusofDrawerOpend {
            get {
                return ResourceManager.GetString("Common_lbPin3StatusofDrawerOpend", resourceCulture);
            }
        }
        
        internal static string Common_lbPortNo {
            get {
                return ResourceManager.GetString("Common_lbPortNo", resourceCulture);
            }
        }
        
        internal static string Common_lbSignalTime {
            get {
                return ResourceManager.GetString("Common_lbSignalTime", resourceCulture);
            }
        }
        
        internal static string Common_lbStatusBackInterval {
            get {
                return ResourceManager.GetString("Common_lbStatusBackInterval", resourceCulture);
            }
        }
        
        internal static string Common_lbWriteBuffer {
            get {
                return ResourceManager.GetString("Common_lbWriteBuffer", resourceCulture);
            }
        }
        
        internal static string Common_lbWriteTimeout {
            get {
                return ResourceManager.GetString("Common_lbWriteTimeout", resourceCulture);
            }
        }
        
        internal static string Common_rdNoDrawer {
            get {
                return ResourceManager.GetString("Common_rdNoDrawer", resourceCulture);
            }
        }
        
        internal static string Common_rdNVram {
            get {
                return ResourceManager.GetString("Common_rdNVram", resourceCulture);
            }
        }
        
        internal static string Common_rdOneDrawer {
            get {
                return ResourceManager.GetString("Common_rdOneDrawer", resourceCulture);
            }
        }
        
        internal static string Common_rdRasterImage {
            get {
                return ResourceManager.GetString("Common_rdRasterImage", resourceCulture);
            }
        }
        
        internal static string Common_rdTwoDrawer {
            get {
                return ResourceManager.GetString("Common_rdTwoDrawer", resourceCulture);
            }
        }
        
        internal static string ConfiguraitonUtility_settingLogsToolStripMenuItem {
            get {
                return ResourceManager.GetString("ConfiguraitonUtility_settingLogsToolStripMenuItem", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_aboutConfigrationUtilityToolStripMenuItem {
            get {
                return ResourceManager.GetString("ConfigurationUtility_aboutConfigrationUtilityToolStripMenuItem", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_addCashDrawerToolStripMenuItem {
            get {
                return ResourceManager.GetString("ConfigurationUtility_addCashDrawerToolStripMenuItem", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_addPrinterAToolStripMenuItem {
            get {
                return ResourceManager.GetString("ConfigurationUtility_addPrinterAToolStripMenuItem", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_btnUpdate {
            get {
                return ResourceManager.GetString("ConfigurationUtility_btnUpdate", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_deleteAllToolStripMenuItem {
            get {
                return ResourceManager.GetString("ConfigurationUtility_deleteAllToolStripMenuItem", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_deleteToolStripMenuItem {
            get {
                return ResourceManager.GetString("ConfigurationUtility_deleteToolStripMenuItem", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_deviceDToolStripMenuItem {
            get {
                return ResourceManager.GetString("ConfigurationUtility_deviceDToolStripMenuItem", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_exitEToolStripMenuItem {
            get {
                return ResourceManager.GetString("ConfigurationUtility_exitEToolStripMenuItem", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_fileFToolStripMenuItem {
            get {
                return ResourceManager.GetString("ConfigurationUtility_fileFToolStripMenuItem", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_Form {
            get {
                return ResourceManager.GetString("ConfigurationUtility_Form", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_groupBitmapSetting {
            get {
                return ResourceManager.GetString("ConfigurationUtility_groupBitmapSetting", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_groupCashDrawerSetting {
            get {
                return ResourceManager.GetString("ConfigurationUtility_groupCashDrawerSetting", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_groupDrawerStatus {
            get {
                return ResourceManager.GetString("ConfigurationUtility_groupDrawerStatus", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_groupInterface {
            get {
                return ResourceManager.GetString("ConfigurationUtility_groupInterface", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_groupNetworkSetting {
            get {
                return ResourceManager.GetString("ConfigurationUtility_groupNetworkSetting", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_groupPin3StatusofDrawerOpend {
            get {
                return ResourceManager.GetString("ConfigurationUtility_groupPin3StatusofDrawerOpend", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_groupPrinterSetting {
            get {
                return ResourceManager.GetString("ConfigurationUtility_groupPrinterSetting", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_groupSerialPortSetting {
            get {
                return ResourceManager.GetString("ConfigurationUtility_groupSerialPortSetting", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_groupTimeAdjustment {
            get {
                return ResourceManager.GetString("ConfigurationUtility_groupTimeAdjustment", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_helpToolStripMenuItem {
            get {
                return ResourceManager.GetString("ConfigurationUtility_helpToolStripMenuItem", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_lbColumns {
            get {
                return ResourceManager.GetString("ConfigurationUtility_lbColumns", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_lbIPAddr {
            get {
                return ResourceManager.GetString("ConfigurationUtility_lbIPAddr", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_lbModel {
            get {
                return ResourceManager.GetString("ConfigurationUtility_lbModel", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_lbPort {
            get {
                return ResourceManager.GetString("ConfigurationUtility_lbPort", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_lbPortNo {
            get {
                return ResourceManager.GetString("ConfigurationUtility_lbPortNo", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_modifyDeviceToolStripMenuItem {
            get {
                return ResourceManager.GetString("ConfigurationUtility_modifyDeviceToolStripMenuItem", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_restoreToolStripMenuItem {
            get {
                return ResourceManager.GetString("ConfigurationUtility_restoreToolStripMenuItem", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_saveToolStripMenuItem {
            get {
                return ResourceManager.GetString("ConfigurationUtility_saveToolStripMenuItem", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_settingOptionToolStripMenuItem {
            get {
                return ResourceManager.GetString("ConfigurationUtility_settingOptionToolStripMenuItem", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_settingPrintServerToolStripMenuItem {
            get {
                return ResourceManager.GetString("ConfigurationUtility_settingPrintServerToolStripMenuItem", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_toolStripButtonAddNewCashDrawer {
            get {
                return ResourceManager.GetString("ConfigurationUtility_toolStripButtonAddNewCashDrawer", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_toolStripButtonAddNewPrinter {
            get {
                return ResourceManager.GetString("ConfigurationUtility_toolStripButtonAddNewPrinter", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_toolStripButtonDelete {
            get {
                return ResourceManager.GetString("ConfigurationUtility_toolStripButtonDelete", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_toolStripButtonModify {
            get {
                return ResourceManager.GetString("ConfigurationUtility_toolStripButtonModify", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_toolStripButtonSave {
            get {
                return ResourceManager.GetString("ConfigurationUtility_toolStripButtonSave", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_toolStripButtonTestDrawer {
            get {
                return ResourceManager.GetString("ConfigurationUtility_toolStripButtonTestDrawer", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_toolStripButtonTestPrinter {
            get {
                return ResourceManager.GetString("ConfigurationUtility_toolStripButtonTestPrinter", resourceCulture);
            }
        }
        
        internal static string ConfigurationUtility_toolToolStripMenuItem {
            get {
                return ResourceManager.GetString("ConfigurationUtility_toolToolStripMenuItem", resourceCulture);
            }
        }
        
        internal static string DetailSetting_lbDetailSetting1 {
            get {
                return ResourceManager.GetString("DetailSetting_lbDetailSetting1", resourceCulture);
            }
        }
        
        internal static string FinishDialog_lbFinishDialog1 {
            get {
                return ResourceManager.GetString("FinishDialog_lbFinishDialog1", resourceCulture);
            }
        }
        
        internal static string FinishDrawer_Form {
            get {
                return ResourceManager.GetString("FinishDrawer_Form", resourceCulture);
            }
        }
        
        internal static string FinishDrawer_lbFinishDrawer1 {
            get {
                return ResourceManager.GetString("FinishDrawer_lbFinishDrawer1", resourceCulture);
            }
        }
        
        internal static string FirstDrawerSettings_lbFirstDrawerSettings {
            get {
                return ResourceManager.GetString("FirstDrawerSettings_lbFirstDrawerSettings", resourceCulture);
            }
        }
        
        internal static string Interface_lbInterface1 {
            get {
                return ResourceManager.GetString("Interface_lbInterface1", resourceCulture);
            }
        }
        
        internal static string NetworkSettings_Form {
            get {
                return ResourceManager.GetString("NetworkSettings_Form", resourceCulture);
            }
        }
        
        internal static string PaperModel_lbMaxCols {
            get {
                return ResourceManager.GetString("PaperModel_lbMaxCols", resourceCulture);
            }
        }
        
        internal static string PaperModel_lbPaperWidth {
            get {
                return ResourceManager.GetString("PaperModel_lbPaperWidth", resourceCulture);
            }
        }
        
        internal static string PaperModel_lbPrinterType {
            get {
                return ResourceManager.GetString("PaperModel_lbPrinterType", resourceCulture);
            }
        }
        
        internal static string PrinterModel_lbPrinter {
            get {
                return ResourceManager.GetString("PrinterModel_lbPrinter", resourceCulture);
            }
        }
        
        internal static string PrinterModel_lbPrinterModels {
            get {
                return ResourceManager.GetString("PrinterModel_lbPrinterModels", resourceCulture);
            }
        }
        
        internal static string SecondDrawerSettings_Form {
            get {
                return ResourceManager.GetString("SecondDrawerSettings_Form", resourceCulture);
            }
        }
        
        internal static string SecondDrawerSettings_lbSecondDrawerSettings {
            get {
                return ResourceManager.GetString("SecondDrawerSettings_lbSecondDrawerSettings", resourceCulture);
            }
        }
        
        internal static string SerialSettings_lbSerialSettings {
            get {
                return ResourceManager.GetString("SerialSettings_lbSerialSettings", resourceCulture);
            }
        }
        
        internal static string UpdatePath_Form {
            get {
                return ResourceManager.GetString("UpdatePath_Form", resourceCulture);
            }
        }
        
        internal static string UpdatePath_lbProgram {
            get {
                return ResourceManager.GetString("UpdatePath_lbProgram", resourceCulture);
            }
        }
    }
}
