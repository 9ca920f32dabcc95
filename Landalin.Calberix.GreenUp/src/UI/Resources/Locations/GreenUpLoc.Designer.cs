namespace Landalin.Calberix.GreenUp.UI.Resources.Locations {
    using System.Reflection;
    
    
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class GreenUpLoc {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal GreenUpLoc() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Landalin.Calberix.GreenUp.UI.Resources.Locations.GreenUpLoc", typeof(GreenUpLoc).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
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
        
        public static string ActiveBluetooth_Android {
            get {
                return ResourceManager.GetString("ActiveBluetooth_Android", resourceCulture);
            }
        }
        
        public static string ActiveBluetooth_Ios {
            get {
                return ResourceManager.GetString("ActiveBluetooth_Ios", resourceCulture);
            }
        }
        
        public static string ActiveBluetooth_Refuse_Btn {
            get {
                return ResourceManager.GetString("ActiveBluetooth_Refuse_Btn", resourceCulture);
            }
        }
        
        public static string ActiveBluetooth_Valide_Btn {
            get {
                return ResourceManager.GetString("ActiveBluetooth_Valide_Btn", resourceCulture);
            }
        }
        
        public static string ActiveGPS_Content {
            get {
                return ResourceManager.GetString("ActiveGPS_Content", resourceCulture);
            }
        }
        
        public static string ActiveGPS_Refuse_Btn {
            get {
                return ResourceManager.GetString("ActiveGPS_Refuse_Btn", resourceCulture);
            }
        }
        
        public static string ActiveGPS_Valide_Btn {
            get {
                return ResourceManager.GetString("ActiveGPS_Valide_Btn", resourceCulture);
            }
        }
        
        public static string AddStation_Confirm {
            get {
                return ResourceManager.GetString("AddStation_Confirm", resourceCulture);
            }
        }
        
        public static string AddStation_ConfirmLogOut {
            get {
                return ResourceManager.GetString("AddStation_ConfirmLogOut", resourceCulture);
            }
        }
        
        public static string AddStation_Naming {
            get {
                return ResourceManager.GetString("AddStation_Naming", resourceCulture);
            }
        }
        
        public static string AddStation_OtherDevices {
            get {
                return ResourceManager.GetString("AddStation_OtherDevices", resourceCulture);
            }
        }
        
        public static string AddStation_StationInfo {
            get {
                return ResourceManager.GetString("AddStation_StationInfo", resourceCulture);
            }
        }
        
        public static string CGU_CheckBoxText_CancelPP {
            get {
                return ResourceManager.GetString("CGU_CheckBoxText_CancelPP", resourceCulture);
            }
        }
        
        public static string CGU_CheckBoxText_CancelTOU {
            get {
                return ResourceManager.GetString("CGU_CheckBoxText_CancelTOU", resourceCulture);
            }
        }
        
        public static string CGU_CheckBoxText_ValidationPP {
            get {
                return ResourceManager.GetString("CGU_CheckBoxText_ValidationPP", resourceCulture);
            }
        }
        
        public static string CGU_CheckBoxText_ValidationTOU {
            get {
                return ResourceManager.GetString("CGU_CheckBoxText_ValidationTOU", resourceCulture);
            }
        }
        
        public static string CGU_FinalAgreement {
            get {
                return ResourceManager.GetString("CGU_FinalAgreement", resourceCulture);
            }
        }
        
        public static string CGU_Title {
            get {
                return ResourceManager.GetString("CGU_Title", resourceCulture);
            }
        }
        
        public static string CGU_Title_PP {
            get {
                return ResourceManager.GetString("CGU_Title_PP", resourceCulture);
            }
        }
        
        public static string CGU_Title_TOU {
            get {
                return ResourceManager.GetString("CGU_Title_TOU", resourceCulture);
            }
        }
        
        public static string Complete_ChargingHistoryAdvice {
            get {
                return ResourceManager.GetString("Complete_ChargingHistoryAdvice", resourceCulture);
            }
        }
        
        public static string Complete_Content_Validate {
            get {
                return ResourceManager.GetString("Complete_Content_Validate", resourceCulture);
            }
        }
        
        public static string Complete_Info {
            get {
                return ResourceManager.GetString("Complete_Info", resourceCulture);
            }
        }
        
        public static string Complete_ProgramsAdvice {
            get {
                return ResourceManager.GetString("Complete_ProgramsAdvice", resourceCulture);
            }
        }
        
        public static string Complete_Title {
            get {
                return ResourceManager.GetString("Complete_Title", resourceCulture);
            }
        }
        
        public static string Comsumption_CheapRate_label {
            get {
                return ResourceManager.GetString("Comsumption_CheapRate_label", resourceCulture);
            }
        }
        
        public static string Comsumption_FullRate_label {
            get {
                return ResourceManager.GetString("Comsumption_FullRate_label", resourceCulture);
            }
        }
        
        public static string Comsumption_LastCharge_Title {
            get {
                return ResourceManager.GetString("Comsumption_LastCharge_Title", resourceCulture);
            }
        }
        
        public static string Comsumption_Page_Title {
            get {
                return ResourceManager.GetString("Comsumption_Page_Title", resourceCulture);
            }
        }
        
        public static string Consumption_CO2Label {
            get {
                return ResourceManager.GetString("Consumption_CO2Label", resourceCulture);
            }
        }
        
        public static string Consumption_CostLabel {
            get {
                return ResourceManager.GetString("Consumption_CostLabel", resourceCulture);
            }
        }
        
        public static string Consumption_HC {
            get {
                return ResourceManager.GetString("Consumption_HC", resourceCulture);
            }
        }
        
        public static string Consumption_HP {
            get {
                return ResourceManager.GetString("Consumption_HP", resourceCulture);
            }
        }
        
        public static string Consumption_TimeLabel {
            get {
                return ResourceManager.GetString("Consumption_TimeLabel", resourceCulture);
            }
        }
        
        public static string CreatePlantPicker_CreatePlant_Loading {
            get {
                return ResourceManager.GetString("CreatePlantPicker_CreatePlant_Loading", resourceCulture);
            }
        }
        
        public static string CreatePlantPopup_Address_Entry {
            get {
                return ResourceManager.GetString("CreatePlantPopup_Address_Entry", resourceCulture);
            }
        }
        
        public static string CreatePlantPopup_Country_Entry {
            get {
                return ResourceManager.GetString("CreatePlantPopup_Country_Entry", resourceCulture);
            }
        }
        
        public static string CreatePlantPopUp_DefaultPlantName {
            get {
                return ResourceManager.GetString("CreatePlantPopUp_DefaultPlantName", resourceCulture);
            }
        }
        
        public static string CreatePlantPopup_Name_Entry {
            get {
                return ResourceManager.GetString("CreatePlantPopup_Name_Entry", resourceCulture);
            }
        }
        
        public static string CreatePlantPopUp_PickType {
            get {
                return ResourceManager.GetString("CreatePlantPopUp_PickType", resourceCulture);
            }
        }
        
        public static string CreatePlantPopup_Title {
            get {
                return ResourceManager.GetString("CreatePlantPopup_Title", resourceCulture);
            }
        }
        
        public static string CreatePlantPopup_Type_DD {
            get {
                return ResourceManager.GetString("CreatePlantPopup_Type_DD", resourceCulture);
            }
        }
        
        public static string CreatePlantPopup_UseGps {
            get {
                return ResourceManager.GetString("CreatePlantPopup_UseGps", resourceCulture);
            }
        }
        
        public static string CreatePlantPopup_ZipCode_Entry {
            get {
                return ResourceManager.GetString("CreatePlantPopup_ZipCode_Entry", resourceCulture);
            }
        }
        
        public static string DeleteValidation_Content {
            get {
                return ResourceManager.GetString("DeleteValidation_Content", resourceCulture);
            }
        }
        
        public static string DeleteValidation_Title {
            get {
                return ResourceManager.GetString("DeleteValidation_Title", resourceCulture);
            }
        }
        
        public static string Enum_PlantType_Hospital {
            get {
                return ResourceManager.GetString("Enum_PlantType_Hospital", resourceCulture);
            }
        }
        
        public static string Enum_PlantType_Hotel {
            get {
                return ResourceManager.GetString("Enum_PlantType_Hotel", resourceCulture);
            }
        }
        
        public static string Enum_PlantType_House {
            get {
                return ResourceManager.GetString("Enum_PlantType_House", resourceCulture);
            }
        }
        
        public static string Enum_PlantType_Office {
            get {
                return ResourceManager.GetString("Enum_PlantType_Office", resourceCulture);
            }
        }
        
        public static string Enum_StationState_Charging {
            get {
                return ResourceManager.GetString("Enum_StationState_Charging", resourceCulture);
            }
        }
        
        public static string Enum_StationState_ChargingCOmpleted {
            get {
                return ResourceManager.GetString("Enum_StationState_ChargingCOmpleted", resourceCulture);
            }
        }
        
        public static string Enum_StationState_CommunicateWithCar {
            get {
                return ResourceManager.GetString("Enum_StationState_CommunicateWithCar", resourceCulture);
            }
        }
        
        public static string Enum_StationState_Off {
            get {
                return ResourceManager.GetString("Enum_StationState_Off", resourceCulture);
            }
        }
        
        public static string Enum_StationState_Problem {
            get {
                return ResourceManager.GetString("Enum_StationState_Problem", resourceCulture);
            }
        }
        
        public static string Enum_StationState_ReadyToCharge {
            get {
                return ResourceManager.GetString("Enum_StationState_ReadyToCharge", resourceCulture);
            }
        }
        
        public static string Enum_StationState_WaitingToCharge {
            get {
                return ResourceManager.GetString("Enum_StationState_WaitingToCharge", resourceCulture);
            }
        }
        
        public static string Enum_SyncState_Completed {
            get {
                return ResourceManager.GetString("Enum_SyncState_Completed", resourceCulture);
            }
        }
        
        public static string Enum_SyncState_SyncErr {
            get {
                return ResourceManager.GetString("Enum_SyncState_SyncErr", resourceCulture);
            }
        }
        
        public static string Enum_SyncState_Synching {
            get {
                return ResourceManager.GetString("Enum_SyncState_Synching", resourceCulture);
            }
        }
        
        public static string Error_AbsenceDiodCoteVE_Description {
            get {
                return ResourceManager.GetString("Error_AbsenceDiodCoteVE_Description", resourceCulture);
            }
        }
        
        public static string Error_AbsenceDiodCoteVE_Title {
            get {
                return ResourceManager.GetString("Error_AbsenceDiodCoteVE_Title", resourceCulture);
            }
        }
        
        public static string Error_ContacteurDOMProblemeFermeture_Description {
            get {
                return ResourceManager.GetString("Error_ContacteurDOMProblemeFermeture_Description", resourceCulture);
            }
        }
        
        public static string Error_ContacteurDOMProblemeFermeture_Title {
            get {
                return ResourceManager.GetString("Error_ContacteurDOMProblemeFermeture_Title", resourceCulture);
            }
        }
        
        public static string Error_ContacteurDOMProblemeOuverture_Description {
            get {
                return ResourceManager.GetString("Error_ContacteurDOMProblemeOuverture_Description", resourceCulture);
            }
        }
        
        public static string Error_ContacteurDOMProblemeOuverture_Title {
            get {
                return ResourceManager.GetString("Error_ContacteurDOMProblemeOuverture_Title", resourceCulture);
            }
        }
        
        public static string Error_ContacteurEVPlugProblemeFermeture_Description {
            get {
                return ResourceManager.GetString("Error_ContacteurEVPlugProblemeFermeture_Description", resourceCulture);
            }
        }
        
        public static string Error_ContacteurEVPlugProblemeFermeture_Title {
            get {
                return ResourceManager.GetString("Error_ContacteurEVPlugProblemeFermeture_Title", resourceCulture);
            }
        }
        
        public static string Error_ContacteurEVPlugProblemeOuverture_Description {
            get {
                return ResourceManager.GetString("Error_ContacteurEVPlugProblemeOuverture_Description", resourceCulture);
            }
        }
        
        public static string Error_ContacteurEVPlugProblemeOuverture_Title {
            get {
                return ResourceManager.GetString("Error_ContacteurEVPlugProblemeOuverture_Title", resourceCulture);
            }
        }
        
        public static string Error_CoupureCourant_Description {
            get {
                return ResourceManager.GetString("Error_CoupureCourant_Description", resourceCulture);
            }
        }
        
        public static string Error_CoupureCourant_Title {
            get {
                return ResourceManager.GetString("Error_CoupureCourant_Title", resourceCulture);
            }
        }
        
        public static string Error_CP_CourtCircuit_Description {
            get {
                return ResourceManager.GetString("Error_CP_CourtCircuit_Description", resourceCulture);
            }
        }
        
        public static string Error_CP_CourtCircuit_Title {
            get {
                return ResourceManager.GetString("Error_CP_CourtCircuit_Title", resourceCulture);
            }
        }
        
        public static string Error_CP_CourtCircuitCoteBorne_Description {
            get {
                return ResourceManager.GetString("Error_CP_CourtCircuitCoteBorne_Description", resourceCulture);
            }
        }
        
        public static string Error_CP_CourtCircuitCoteBorne_Title {
            get {
                return ResourceManager.GetString("Error_CP_CourtCircuitCoteBorne_Title", resourceCulture);
            }
        }
        
        public static string Error_ProblemeDeverrouillage_Description {
            get {
                return ResourceManager.GetString("Error_ProblemeDeverrouillage_Description", resourceCulture);
            }
        }
        
        public static string Error_ProblemeDeverrouillage_Title {
            get {
                return ResourceManager.GetString("Error_ProblemeDeverrouillage_Title", resourceCulture);
            }
        }
        
        public static string Error_ProblemVerrouillage_Description {
            get {
                return ResourceManager.GetString("Error_ProblemVerrouillage_Description", resourceCulture);
            }
        }
        
        public static string Error_ProblemVerrouillage_Title {
            get {
                return ResourceManager.GetString("Error_ProblemVerrouillage_Title", resourceCulture);
            }
        }
        
        public static string Error_SurchargeDOM_Description {
            get {
                return ResourceManager.GetString("Error_SurchargeDOM_Description", resourceCulture);
            }
        }
        
        public static string Error_SurchargeDOM_Title {
            get {
                return ResourceManager.GetString("Error_SurchargeDOM_Title", resourceCulture);
            }
        }
        
        public static string Error_SurchargeEVPlug_Description {
            get {
                return ResourceManager.GetString("Error_SurchargeEVPlug_Description", resourceCulture);
            }
        }
        
        public static string Error_SurchargeEVPlug_Title {
            get {
                return ResourceManager.GetString("Error_SurchargeEVPlug_Title", resourceCulture);
            }
        }
        
        public static string Error_WaitingFirmwareUpdate_Description {
            get {
                return ResourceManager.GetString("Error_WaitingFirmwareUpdate_Description", resourceCulture);
            }
        }
        
        public static string Error_WaitingFirmwareUpdate_Title {
            get {
                return ResourceManager.GetString("Error_WaitingFirmwareUpdate_Title", resourceCulture);
            }
        }
        
        public static string ErrPage_SupportBle_Content {
            get {
                return ResourceManager.GetString("ErrPage_SupportBle_Content", resourceCulture);
            }
        }
        
        public static string ErrPage_SupportBle_Title {
            get {
                return ResourceManager.GetString("ErrPage_SupportBle_Title", resourceCulture);
            }
        }
        
        public static string FirmwareUp_MessageUpdating {
            get {
                return ResourceManager.GetString("FirmwareUp_MessageUpdating", resourceCulture);
            }
        }
        
        public static string FirmwareUpdate_NewFirmware {
            get {
                return ResourceManager.GetString("FirmwareUpdate_NewFirmware", resourceCulture);
            }
        }
        
        public static string FirmwareUpdate_StartingUpdate {
            get {
                return ResourceManager.GetString("FirmwareUpdate_StartingUpdate", resourceCulture);
            }
        }
        
        public static string FirmwareUpdate_Title {
            get {
                return ResourceManager.GetString("FirmwareUpdate_Title", resourceCulture);
            }
        }
        
        public static string FirmwareUpdate_WhatsNew {
            get {
                return ResourceManager.GetString("FirmwareUpdate_WhatsNew", resourceCulture);
            }
        }
        
        public static string Global_Cancel {
            get {
                return ResourceManager.GetString("Global_Cancel", resourceCulture);
            }
        }
        
        public static string Global_Delete {
            get {
                return ResourceManager.GetString("Global_Delete", resourceCulture);
            }
        }
        
        public static string Global_Disconnect {
            get {
                return ResourceManager.GetString("Global_Disconnect", resourceCulture);
            }
        }
        
        public static string Global_Later {
            get {
                return ResourceManager.GetString("Global_Later", resourceCulture);
            }
        }
        
        public static string Global_Loading {
            get {
                return ResourceManager.GetString("Global_Loading", resourceCulture);
            }
        }
        
        public static string Global_LoadingAccount {
            get {
                return ResourceManager.GetString("Global_LoadingAccount", resourceCulture);
            }
        }
        
        public static string Global_Ok {
            get {
                return ResourceManager.GetString("Global_Ok", resourceCulture);
            }
        }
        
        public static string Global_SignIn {
            get {
                return ResourceManager.GetString("Global_SignIn", resourceCulture);
            }
        }
        
        public static string Global_Update {
            get {
                return ResourceManager.GetString("Global_Update", resourceCulture);
            }
        }
        
        public static string Global_Validate {
            get {
                return ResourceManager.GetString("Global_Validate", resourceCulture);
            }
        }
        
        public static string Global_Welcome {
            get {
                return ResourceManager.GetString("Global_Welcome", resourceCulture);
            }
        }
        
        public static string Help_Content_Webview {
            get {
                return ResourceManager.GetString("Help_Content_Webview", resourceCulture);
            }
        }
        
        public static string Help_Title_Text {
            get {
                return ResourceManager.GetString("Help_Title_Text", resourceCulture);
            }
        }
        
        public static string Home_AddProgram {
            get {
                return ResourceManager.GetString("Home_AddProgram", resourceCulture);
            }
        }
        
        public static string Home_ChargeDelayActive {
            get {
                return ResourceManager.GetString("Home_ChargeDelayActive", resourceCulture);
            }
        }
        
        public static string Home_ChargeNow {
            get {
                return ResourceManager.GetString("Home_ChargeNow", resourceCulture);
            }
        }
        
        public static string Home_ChargeStop {
            get {
                return ResourceManager.GetString("Home_ChargeStop", resourceCulture);
            }
        }
        
        public static string Home_ChargingUntil {
            get {
                return ResourceManager.GetString("Home_ChargingUntil", resourceCulture);
            }
        }
        
        public static string Home_DirectCharge {
            get {
                return ResourceManager.GetString("Home_DirectCharge", resourceCulture);
            }
        }
        
        public static string Home_EcoTariff {
            get {
                return ResourceManager.GetString("Home_EcoTariff", resourceCulture);
            }
        }
        
        public static string Home_EditProgram {
            get {
                return ResourceManager.GetString("Home_EditProgram", resourceCulture);
            }
        }
        
        public static string Home_EnergyUsed {
            get {
                return ResourceManager.GetString("Home_EnergyUsed", resourceCulture);
            }
        }
        
        public static string Home_FullCharge {
            get {
                return ResourceManager.GetString("Home_FullCharge", resourceCulture);
            }
        }
        
        public static string Home_Hour {
            get {
                return ResourceManager.GetString("Home_Hour", resourceCulture);
            }
        }
        
        public static string Home_Kwh {
            get {
                return ResourceManager.GetString("Home_Kwh", resourceCulture);
            }
        }
        
        public static string Home_Minutes {
            get {
                return ResourceManager.GetString("Home_Minutes", resourceCulture);
            }
        }
        
        public static string Home_Mode {
            get {
                return ResourceManager.GetString("Home_Mode", resourceCulture);
            }
        }
        
        public static string Home_NextCharge {
            get {
                return ResourceManager.GetString("Home_NextCharge", resourceCulture);
            }
        }
        
        public static string Home_NextChargeStart {
            get {
                return ResourceManager.GetString("Home_NextChargeStart", resourceCulture);
            }
        }
        
        public static string Home_OffDescription {
            get {
                return ResourceManager.GetString("Home_OffDescription", resourceCulture);
            }
        }
        
        public static string Home_PowerOff {
            get {
                return ResourceManager.GetString("Home_PowerOff", resourceCulture);
            }
        }
        
        public static string Home_PowerOn {
            get {
                return ResourceManager.GetString("Home_PowerOn", resourceCulture);
            }
        }
        
        public static string Home_ProblemSubTitle {
            get {
                return ResourceManager.GetString("Home_ProblemSubTitle", resourceCulture);
            }
        }
        
        public static string Home_ProblemTitle {
            get {
                return ResourceManager.GetString("Home_ProblemTitle", resourceCulture);
            }
        }
        
        public static string Home_Programmed {
            get {
                return ResourceManager.GetString("Home_Programmed", resourceCulture);
            }
        }
        
        public static string Home_ReadyToCharge {
            get {
                return ResourceManager.GetString("Home_ReadyToCharge", resourceCulture);
            }
        }
        
        public static string Home_Reconnect {
            get {
                return ResourceManager.GetString("Home_Reconnect", resourceCulture);
            }
        }
        
        public static string Home_Restart {
            get {
                return ResourceManager.GetString("Home_Restart", resourceCulture);
            }
        }
        
        public static string Home_RestartUpdate {
            get {
                return ResourceManager.GetString("Home_RestartUpdate", resourceCulture);
            }
        }
        
        public static string Home_Time {
            get {
                return ResourceManager.GetString("Home_Time", resourceCulture);
            }
        }
        
        public static string Home_Title {
            get {
                return ResourceManager.GetString("Home_Title", resourceCulture);
            }
        }
        
        public static string Home_WhenCarConnect {
            get {
                return ResourceManager.GetString("Home_WhenCarConnect", resourceCulture);
            }
        }
        
        public static string Home_WhenCarReady {
            get {
                return ResourceManager.GetString("Home_WhenCarReady", resourceCulture);
            }
        }
        
        public static string Home_WhenCheaperFareAvailable {
            get {
                return ResourceManager.GetString("Home_WhenCheaperFareAvailable", resourceCulture);
            }
        }
        
        public static string Lang_En {
            get {
                return ResourceManager.GetString("Lang_En", resourceCulture);
            }
        }
        
        public static string Lang_Es {
            get {
                return ResourceManager.GetString("Lang_Es", resourceCulture);
            }
        }
        
        public static string Lang_Fr {
            get {
                return ResourceManager.GetString("Lang_Fr", resourceCulture);
            }
        }
        
        public static string Lang_It {
            get {
                return ResourceManager.GetString("Lang_It", resourceCulture);
            }
        }
        
        public static string Lang_Nl {
            get {
                return ResourceManager.GetString("Lang_Nl", resourceCulture);
            }
        }
        
        public static string Lang_Pt {
            get {
                return ResourceManager.GetString("Lang_Pt", resourceCulture);
            }
        }
        
        public static string Launcher_MakeConnection {
            get {
                return ResourceManager.GetString("Launcher_MakeConnection", resourceCulture);
            }
        }
        
        public static string Launcher_NotAppear {
            get {
                return ResourceManager.GetString("Launcher_NotAppear", resourceCulture);
            }
        }
        
        public static string Launcher_PageTitle {
            get {
                return ResourceManager.GetString("Launcher_PageTitle", resourceCulture);
            }
        }
        
        public static string Launcher_Popup_BLENotSupported {
            get {
                return ResourceManager.GetString("Launcher_Popup_BLENotSupported", resourceCulture);
            }
        }
        
        public static string Launcher_YourStation {
            get {
                return ResourceManager.GetString("Launcher_YourStation", resourceCulture);
            }
        }
        
        public static string List_ProgramTitle {
            get {
                return ResourceManager.GetString("List_ProgramTitle", resourceCulture);
            }
        }
        
        public static string Menu_Consomption {
            get {
                return ResourceManager.GetString("Menu_Consomption", resourceCulture);
            }
        }
        
        public static string Menu_Help {
            get {
                return ResourceManager.GetString("Menu_Help", resourceCulture);
            }
        }
        
        public static string Menu_Home {
            get {
                return ResourceManager.GetString("Menu_Home", resourceCulture);
            }
        }
        
        public static string Menu_Logout {
            get {
                return ResourceManager.GetString("Menu_Logout", resourceCulture);
            }
        }
        
        public static string Menu_MasterTitle {
            get {
                return ResourceManager.GetString("Menu_MasterTitle", resourceCulture);
            }
        }
        
        public static string Menu_MyAccount {
            get {
                return ResourceManager.GetString("Menu_MyAccount", resourceCulture);
            }
        }
        
        public static string Menu_MyStations {
            get {
                return ResourceManager.GetString("Menu_MyStations", resourceCulture);
            }
        }
        
        public static string Menu_Settings {
            get {
                return ResourceManager.GetString("Menu_Settings", resourceCulture);
            }
        }
        
        public static string MyStations_Date {
            get {
                return ResourceManager.GetString("MyStations_Date", resourceCulture);
            }
        }
        
        public static string MyStations_LoadingMessage {
            get {
                return ResourceManager.GetString("MyStations_LoadingMessage", resourceCulture);
            }
        }
        
        public static string MyStations_Ref {
            get {
                return ResourceManager.GetString("MyStations_Ref", resourceCulture);
            }
        }
        
        public static string MyStations_SerialNumber {
            get {
                return ResourceManager.GetString("MyStations_SerialNumber", resourceCulture);
            }
        }
        
        public static string MyStations_Title {
            get {
                return ResourceManager.GetString("MyStations_Title", resourceCulture);
            }
        }
        
        public static string MyStations_Version {
            get {
                return ResourceManager.GetString("MyStations_Version", resourceCulture);
            }
        }
        
        public static string MyStationsPopup_NoStation {
            get {
                return ResourceManager.GetString("MyStationsPopup_NoStation", resourceCulture);
            }
        }
        
        public static string NeedForLocation {
            get {
                return ResourceManager.GetString("NeedForLocation", resourceCulture);
            }
        }
        
        public static string OhOhPopup_Bluetooth {
            get {
                return ResourceManager.GetString("OhOhPopup_Bluetooth", resourceCulture);
            }
        }
        
        public static string OhOhPopup_BluetoothCommandAlreadySent {
            get {
                return ResourceManager.GetString("OhOhPopup_BluetoothCommandAlreadySent", resourceCulture);
            }
        }
        
        public static string OhOhPopup_BluetoothCommandNotSupported {
            get {
                return ResourceManager.GetString("OhOhPopup_BluetoothCommandNotSupported", resourceCulture);
            }
        }
        
        public static string OhOhPopup_BluetoothCommandTimeout {
            get {
                return ResourceManager.GetString("OhOhPopup_BluetoothCommandTimeout", resourceCulture);
            }
        }
        
        public static string OhOhPopup_BluetoothConnection {
            get {
                return ResourceManager.GetString("OhOhPopup_BluetoothConnection", resourceCulture);
            }
        }
        
        public static string OhOhPopup_BluetoothStart {
            get {
                return ResourceManager.GetString("OhOhPopup_BluetoothStart", resourceCulture);
            }
        }
        
        public static string OhOhPopup_BluetoothSync {
            get {
                return ResourceManager.GetString("OhOhPopup_BluetoothSync", resourceCulture);
            }
        }
        
        public static string OhOhPopup_BluetoothUpdateFirmware {
            get {
                return ResourceManager.GetString("OhOhPopup_BluetoothUpdateFirmware", resourceCulture);
            }
        }
        
        public static string OhOhPopup_BluetoothUpdateFirmware_StationShuttingDown {
            get {
                return ResourceManager.GetString("OhOhPopup_BluetoothUpdateFirmware_StationShuttingDown", resourceCulture);
            }
        }
        
        public static string OhOhPopup_CommissioningFailPleaseManualReset {
            get {
                return ResourceManager.GetString("OhOhPopup_CommissioningFailPleaseManualReset", resourceCulture);
            }
        }
        
        public static string OhOhPopup_Connexion {
            get {
                return ResourceManager.GetString("OhOhPopup_Connexion", resourceCulture);
            }
        }
        
        public static string OhOhPopup_DecommissioningFailPleaseManualReset {
            get {
                return ResourceManager.GetString("OhOhPopup_DecommissioningFailPleaseManualReset", resourceCulture);
            }
        }
        
        public static string OhOhPopup_DeviceRegisteredOnAndroid {
            get {
                return ResourceManager.GetString("OhOhPopup_DeviceRegisteredOnAndroid", resourceCulture);
            }
        }
        
        public static string OhOhPopup_DeviceRegisteredOniOS {
            get {
                return ResourceManager.GetString("OhOhPopup_DeviceRegisteredOniOS", resourceCulture);
            }
        }
        
        public static string OhOhPopup_Eliot {
            get {
                return ResourceManager.GetString("OhOhPopup_Eliot", resourceCulture);
            }
        }
        
        public static string OhOhPopup_EliotConnection {
            get {
                return ResourceManager.GetString("OhOhPopup_EliotConnection", resourceCulture);
            }
        }
        
        public static string OhOhPopup_Start {
            get {
                return ResourceManager.GetString("OhOhPopup_Start", resourceCulture);
            }
        }
        
        public static string OneStation_Date {
            get {
                return ResourceManager.GetString("OneStation_Date", resourceCulture);
            }
        }
        
        public static string OneStation_Ref {
            get {
                return ResourceManager.GetString("OneStation_Ref", resourceCulture);
            }
        }
        
        public static string OneStation_Serial {
            get {
                return ResourceManager.GetString("OneStation_Serial", resourceCulture);
            }
        }
        
        public static string OneStation_VersionFirmware {
            get {
                return ResourceManager.GetString("OneStation_VersionFirmware", resourceCulture);
            }
        }
        
        public static string Ooh_BorneWaitingFirmwareUpdate {
            get {
                return ResourceManager.GetString("Ooh_BorneWaitingFirmwareUpdate", resourceCulture);
            }
        }
        
        public static string Ooh_CreatePlant_Error {
            get {
                return ResourceManager.GetString("Ooh_CreatePlant_Error", resourceCulture);
            }
        }
        
        public static string Ooh_GenericMessage {
            get {
                return ResourceManager.GetString("Ooh_GenericMessage", resourceCulture);
            }
        }
        
        public static string Ooh_Message {
            get {
                return ResourceManager.GetString("Ooh_Message", resourceCulture);
            }
        }
        
        public static string Ooh_Title {
            get {
                return ResourceManager.GetString("Ooh_Title", resourceCulture);
            }
        }
        
        public static string PlanningPopup_EndAt {
            get {
                return ResourceManager.GetString("PlanningPopup_EndAt", resourceCulture);
            }
        }
        
        public static string PlanningPopup_FullCharge {
            get {
                return ResourceManager.GetString("PlanningPopup_FullCharge", resourceCulture);
            }
        }
        
        public static string PlanningPopup_PowerLevel {
            get {
                return ResourceManager.GetString("PlanningPopup_PowerLevel", resourceCulture);
            }
        }
        
        public static string PlanningPopup_Repeat {
            get {
                return ResourceManager.GetString("PlanningPopup_Repeat", resourceCulture);
            }
        }
        
        public static string PlanningPopup_StartAt {
            get {
                return ResourceManager.GetString("PlanningPopup_StartAt", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M22_231_poste {
            get {
                return ResourceManager.GetString("ReferenceBorne_M22_231_poste", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M22_231_poste_schuko {
            get {
                return ResourceManager.GetString("ReferenceBorne_M22_231_poste_schuko", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M22_231_poste_schuko1 {
            get {
                return ResourceManager.GetString("ReferenceBorne_M22_231_poste_schuko1", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M22_231_poste1 {
            get {
                return ResourceManager.GetString("ReferenceBorne_M22_231_poste1", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M22_232_postes {
            get {
                return ResourceManager.GetString("ReferenceBorne_M22_232_postes", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M22_232_postes_schuko {
            get {
                return ResourceManager.GetString("ReferenceBorne_M22_232_postes_schuko", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M22_232_postes_schuko1 {
            get {
                return ResourceManager.GetString("ReferenceBorne_M22_232_postes_schuko1", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M22_232_postes1 {
            get {
                return ResourceManager.GetString("ReferenceBorne_M22_232_postes1", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M2x37_232_poste {
            get {
                return ResourceManager.GetString("ReferenceBorne_M2x37_232_poste", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M2x37_232_poste_schuko {
            get {
                return ResourceManager.GetString("ReferenceBorne_M2x37_232_poste_schuko", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M2x37_232_poste_schuko1 {
            get {
                return ResourceManager.GetString("ReferenceBorne_M2x37_232_poste_schuko1", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M2x37_232_poste1 {
            get {
                return ResourceManager.GetString("ReferenceBorne_M2x37_232_poste1", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M37_231_poste {
            get {
                return ResourceManager.GetString("ReferenceBorne_M37_231_poste", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M37_231_poste_schuko {
            get {
                return ResourceManager.GetString("ReferenceBorne_M37_231_poste_schuko", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M37_231_poste_schuko1 {
            get {
                return ResourceManager.GetString("ReferenceBorne_M37_231_poste_schuko1", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M37_231_poste1 {
            get {
                return ResourceManager.GetString("ReferenceBorne_M37_231_poste1", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M74_231_poste {
            get {
                return ResourceManager.GetString("ReferenceBorne_M74_231_poste", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M74_231_poste_schuko {
            get {
                return ResourceManager.GetString("ReferenceBorne_M74_231_poste_schuko", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M74_231_poste_schuko1 {
            get {
                return ResourceManager.GetString("ReferenceBorne_M74_231_poste_schuko1", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M74_231_poste1 {
            get {
                return ResourceManager.GetString("ReferenceBorne_M74_231_poste1", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M74_232_postes {
            get {
                return ResourceManager.GetString("ReferenceBorne_M74_232_postes", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M74_232_postes_schuko {
            get {
                return ResourceManager.GetString("ReferenceBorne_M74_232_postes_schuko", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M74_232_postes_schuko1 {
            get {
                return ResourceManager.GetString("ReferenceBorne_M74_232_postes_schuko1", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_M74_232_postes1 {
            get {
                return ResourceManager.GetString("ReferenceBorne_M74_232_postes1", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_P22_31_poste {
            get {
                return ResourceManager.GetString("ReferenceBorne_P22_31_poste", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_P22_31_poste1 {
            get {
                return ResourceManager.GetString("ReferenceBorne_P22_31_poste1", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_P37_23_schuko1_poste {
            get {
                return ResourceManager.GetString("ReferenceBorne_P37_23_schuko1_poste", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_P37_23_schuko1_poste1 {
            get {
                return ResourceManager.GetString("ReferenceBorne_P37_23_schuko1_poste1", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_P37_231_poste {
            get {
                return ResourceManager.GetString("ReferenceBorne_P37_231_poste", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_P37_231_poste1 {
            get {
                return ResourceManager.GetString("ReferenceBorne_P37_231_poste1", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_P37_31_poste {
            get {
                return ResourceManager.GetString("ReferenceBorne_P37_31_poste", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_P37_31_poste1 {
            get {
                return ResourceManager.GetString("ReferenceBorne_P37_31_poste1", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_P74_23_schuko1_poste {
            get {
                return ResourceManager.GetString("ReferenceBorne_P74_23_schuko1_poste", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_P74_23_schuko1_poste1 {
            get {
                return ResourceManager.GetString("ReferenceBorne_P74_23_schuko1_poste1", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_P74_231_poste {
            get {
                return ResourceManager.GetString("ReferenceBorne_P74_231_poste", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_P74_231_poste1 {
            get {
                return ResourceManager.GetString("ReferenceBorne_P74_231_poste1", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_P74_31_poste {
            get {
                return ResourceManager.GetString("ReferenceBorne_P74_31_poste", resourceCulture);
            }
        }
        
        public static string ReferenceBorne_P74_31_poste1 {
            get {
                return ResourceManager.GetString("ReferenceBorne_P74_31_poste1", resourceCulture);
            }
        }
        
        public static string RetryOrLogout_Content {
            get {
                return ResourceManager.GetString("RetryOrLogout_Content", resourceCulture);
            }
        }
        
        public static string RetryOrLogout_Logout {
            get {
                return ResourceManager.GetString("RetryOrLogout_Logout", resourceCulture);
            }
        }
        
        public static string RetryOrLogout_Retry {
            get {
                return ResourceManager.GetString("RetryOrLogout_Retry", resourceCulture);
            }
        }
        
        public static string Setting_EditNetworkBtnText {
            get {
                return ResourceManager.GetString("Setting_EditNetworkBtnText", resourceCulture);
            }
        }
        
        public static string Setting_LanguageChange {
            get {
                return ResourceManager.GetString("Setting_LanguageChange", resourceCulture);
            }
        }
        
        public static string Settings_ApplicationTitle {
            get {
                return ResourceManager.GetString("Settings_ApplicationTitle", resourceCulture);
            }
        }
        
        public static string Settings_CheapLabel {
            get {
                return ResourceManager.GetString("Settings_CheapLabel", resourceCulture);
            }
        }
        
        public static string Settings_ElectricityTitle {
            get {
                return ResourceManager.GetString("Settings_ElectricityTitle", resourceCulture);
            }
        }
        
        public static string Settings_FullLabel {
            get {
                return ResourceManager.GetString("Settings_FullLabel", resourceCulture);
            }
        }
        
        public static string Settings_LanguagesActionTitle {
            get {
                return ResourceManager.GetString("Settings_LanguagesActionTitle", resourceCulture);
            }
        }
        
        public static string Settings_LanguagesDropDownDefaultText {
            get {
                return ResourceManager.GetString("Settings_LanguagesDropDownDefaultText", resourceCulture);
            }
        }
        
        public static string Settings_LinkeeLabel {
            get {
                return ResourceManager.GetString("Settings_LinkeeLabel", resourceCulture);
            }
        }
        
        public static string Settings_OffPeakLabel {
            get {
                return ResourceManager.GetString("Settings_OffPeakLabel", resourceCulture);
            }
        }
        
        public static string Settings_PeakLabel {
            get {
                return ResourceManager.GetString("Settings_PeakLabel", resourceCulture);
            }
        }
        
        public static string Settings_PowerTitle {
            get {
                return ResourceManager.GetString("Settings_PowerTitle", resourceCulture);
            }
        }
        
        public static string Settings_PowerWarning {
            get {
                return ResourceManager.GetString("Settings_PowerWarning", resourceCulture);
            }
        }
        
        public static string Settings_SaveButtonText {
            get {
                return ResourceManager.GetString("Settings_SaveButtonText", resourceCulture);
            }
        }
        
        public static string Settings_StationsDropDownDefaultText {
            get {
                return ResourceManager.GetString("Settings_StationsDropDownDefaultText", resourceCulture);
            }
        }
        
        public static string Settings_Title {
            get {
                return ResourceManager.GetString("Settings_Title", resourceCulture);
            }
        }
        
        public static string Settings_VersionLabel {
            get {
                return ResourceManager.GetString("Settings_VersionLabel", resourceCulture);
            }
        }
        
        public static string SimpleConfirmation_Title {
            get {
                return ResourceManager.GetString("SimpleConfirmation_Title", resourceCulture);
            }
        }
        
        public static string StationInfo_ConfirmLocation {
            get {
                return ResourceManager.GetString("StationInfo_ConfirmLocation", resourceCulture);
            }
        }
        
        public static string StationInfo_Create {
            get {
                return ResourceManager.GetString("StationInfo_Create", resourceCulture);
            }
        }
        
        public static string StationInfo_CreatePlant_Loading {
            get {
                return ResourceManager.GetString("StationInfo_CreatePlant_Loading", resourceCulture);
            }
        }
        
        public static string StationInfo_DefaultNameStation {
            get {
                return ResourceManager.GetString("StationInfo_DefaultNameStation", resourceCulture);
            }
        }
        
        public static string StationInfo_DevicesAlreadyAttached {
            get {
                return ResourceManager.GetString("StationInfo_DevicesAlreadyAttached", resourceCulture);
            }
        }
        
        public static string StationInfo_ErrorPlantCreation {
            get {
                return ResourceManager.GetString("StationInfo_ErrorPlantCreation", resourceCulture);
            }
        }
        
        public static string StationInfo_GPSTryNumber {
            get {
                return ResourceManager.GetString("StationInfo_GPSTryNumber", resourceCulture);
            }
        }
        
        public static string StationInfo_NoDevicesAttached {
            get {
                return ResourceManager.GetString("StationInfo_NoDevicesAttached", resourceCulture);
            }
        }
        
        public static string StationInfo_Placeholder {
            get {
                return ResourceManager.GetString("StationInfo_Placeholder", resourceCulture);
            }
        }
        
        public static string StationInfo_PlantCreated {
            get {
                return ResourceManager.GetString("StationInfo_PlantCreated", resourceCulture);
            }
        }
        
        public static string StationInfo_PleaseNameStation {
            get {
                return ResourceManager.GetString("StationInfo_PleaseNameStation", resourceCulture);
            }
        }
        
        public static string StationInfo_SearchInProgress {
            get {
                return ResourceManager.GetString("StationInfo_SearchInProgress", resourceCulture);
            }
        }
        
        public static string StationInfo_Title {
            get {
                return ResourceManager.GetString("StationInfo_Title", resourceCulture);
            }
        }
        
        public static string StationInfo_UpdateNeeded {
            get {
                return ResourceManager.GetString("StationInfo_UpdateNeeded", resourceCulture);
            }
        }
        
        public static string StationState_BrancheEnAttente {
            get {
                return ResourceManager.GetString("StationState_BrancheEnAttente", resourceCulture);
            }
        }
        
        public static string StationState_ChargeTerminee {
            get {
                return ResourceManager.GetString("StationState_ChargeTerminee", resourceCulture);
            }
        }
        
        public static string StationState_EnCharge {
            get {
                return ResourceManager.GetString("StationState_EnCharge", resourceCulture);
            }
        }
        
        public static string StationState_ErreurNonResetable {
            get {
                return ResourceManager.GetString("StationState_ErreurNonResetable", resourceCulture);
            }
        }
        
        public static string StationState_ErreurResetable {
            get {
                return ResourceManager.GetString("StationState_ErreurResetable", resourceCulture);
            }
        }
        
        public static string StationState_NonConnecte {
            get {
                return ResourceManager.GetString("StationState_NonConnecte", resourceCulture);
            }
        }
        
        public static string StationState_Off {
            get {
                return ResourceManager.GetString("StationState_Off", resourceCulture);
            }
        }
        
        public static string StationState_SelectCharge {
            get {
                return ResourceManager.GetString("StationState_SelectCharge", resourceCulture);
            }
        }
        
        public static string Sync_Content_Completed {
            get {
                return ResourceManager.GetString("Sync_Content_Completed", resourceCulture);
            }
        }
        
        public static string Sync_Content_Error {
            get {
                return ResourceManager.GetString("Sync_Content_Error", resourceCulture);
            }
        }
        
        public static string Sync_Content_Synching {
            get {
                return ResourceManager.GetString("Sync_Content_Synching", resourceCulture);
            }
        }
        
        public static string Sync_Popup_Wait {
            get {
                return ResourceManager.GetString("Sync_Popup_Wait", resourceCulture);
            }
        }
        
        public static string Sync_Title_Completed {
            get {
                return ResourceManager.GetString("Sync_Title_Completed", resourceCulture);
            }
        }
        
        public static string Sync_Title_Error {
            get {
                return ResourceManager.GetString("Sync_Title_Error", resourceCulture);
            }
        }
        
        public static string Sync_Title_Synching {
            get {
                return ResourceManager.GetString("Sync_Title_Synching", resourceCulture);
            }
        }
        
        public static string Synch_AlreadyCommissioned {
            get {
                return ResourceManager.GetString("Synch_AlreadyCommissioned", resourceCulture);
            }
        }
        
        public static string WeekDay_Friday {
            get {
                return ResourceManager.GetString("WeekDay_Friday", resourceCulture);
            }
        }
        
        public static string WeekDay_Monday {
            get {
                return ResourceManager.GetString("WeekDay_Monday", resourceCulture);
            }
        }
        
        public static string WeekDay_Saturday {
            get {
                return ResourceManager.GetString("WeekDay_Saturday", resourceCulture);
            }
        }
        
        public static string WeekDay_Short_Friday {
            get {
                return ResourceManager.GetString("WeekDay_Short_Friday", resourceCulture);
            }
        }
        
        public static string WeekDay_Short_Monday {
            get {
                return ResourceManager.GetString("WeekDay_Short_Monday", resourceCulture);
            }
        }
        
        public static string WeekDay_Short_Saturday {
            get {
                return ResourceManager.GetString("WeekDay_Short_Saturday", resourceCulture);
            }
        }
        
        public static string WeekDay_Short_Sunday {
            get {
                return ResourceManager.GetString("WeekDay_Short_Sunday", resourceCulture);
            }
        }
        
        public static string WeekDay_Short_Thursday {
            get {
                return ResourceManager.GetString("WeekDay_Short_Thursday", resourceCulture);
            }
        }
        
        public static string WeekDay_Short_Tuesday {
            get {
                return ResourceManager.GetString("WeekDay_Short_Tuesday", resourceCulture);
            }
        }
        
        public static string WeekDay_Short_Wednesday {
            get {
                return ResourceManager.GetString("WeekDay_Short_Wednesday", resourceCulture);
            }
        }
        
        public static string WeekDay_Sunday {
            get {
                return ResourceManager.GetString("WeekDay_Sunday", resourceCulture);
            }
        }
        
        public static string WeekDay_Thursday {
            get {
                return ResourceManager.GetString("WeekDay_Thursday", resourceCulture);
            }
        }
        
        public static string WeekDay_Today {
            get {
                return ResourceManager.GetString("WeekDay_Today", resourceCulture);
            }
        }
        
        public static string WeekDay_Tomorrow {
            get {
                return ResourceManager.GetString("WeekDay_Tomorrow", resourceCulture);
            }
        }
        
        public static string WeekDay_Tuesday {
            get {
                return ResourceManager.GetString("WeekDay_Tuesday", resourceCulture);
            }
        }
        
        public static string WeekDay_Wednesday {
            get {
                return ResourceManager.GetString("WeekDay_Wednesday", resourceCulture);
            }
        }
    }
}
