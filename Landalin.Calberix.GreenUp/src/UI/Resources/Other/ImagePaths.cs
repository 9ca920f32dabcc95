/*
 * Supplies image resource names as static read-only string properties, so views can refer to
 * pictures by property instead of repeating literals. Each property is an expression-bodied getter
 * that returns a fixed string literal, so every read yields the same text and the class holds no
 * fields or state. The names fall into groups by prefix, separated by blank lines, and callers get
 * each string exactly as written, with or without an extension.
 */
namespace Landalin.Calberix.GreenUp.UI.Resources.Other
{
    public static class ImagePaths
    {
        /// <summary>
        /// These first seven values are bare names with no file extension, while PictoBtnNavbarInfo
        /// through PictoBtnSmallDown all end in .png, so a consumer of this group must accept both
        /// forms.
        /// </summary>
        public static string CheckBoxOnImgPath => "modale_btn_check_on";
        public static string CheckBoxOffImgPath => "modale_btn_check_off";
        public static string PictoBtnNavbarMenu => "picto_btn_navbar_menu";
        public static string ModaleBtnRadioOn => "modale_btn_radio_on";
        public static string ModaleBtnRadioOff => "modale_btn_radio_off";
        public static string PictoGps => "picto_gps";
        public static string PictoWeblogoLarge => "picto_weblogo_large";
        public static string PictoBtnNavbarInfo => "picto_btn_navbar_info.png";
        public static string PictoBtnLargeBack => "picto_btn_large_back.png";
        public static string PictoBtnLargeDelete => "picto_btn_large_delete.png";
        public static string PictoBtnLargeOk => "picto_btn_large_ok.png";
        public static string PictoBtnModalBack => "picto_btn_modal_back.png";
        /// <summary>
        /// The property name says ModaleEdit but the value returned is the navbar edit image name,
        /// and that value is what callers receive.
        /// </summary>
        public static string PictoBtnModaleEdit => "picto_btn_navbar_edit.png";
        public static string PictoBtnModalClose => "picto_btn_modal_close.png";
        public static string PictoModalOhoh => "picto_modal_ohoh.png";
        public static string PictoModalBluetooth => "picto_modal_bluetooth.png";
        public static string PictoBtnSmallAdd => "picto_btn_small_add.png";
        public static string PictoBtnSmallUp => "picto_btn_small_up.png";
        public static string PictoBtnSmallDown => "picto_btn_small_down.png";

        /// <summary>
        /// In this group the first four values have no extension and the remaining ones carry .png.
        /// </summary>
        public static string PictoLoadMystations => "picto_load_mystations";
        public static string PictoSynchro => "picto_synchro";
        public static string PictoLoadLarge => "picto_load_large";
        public static string PictoBatteryChargeLarge => "picto_battery_charge_large";
        public static string PictoBattery => "picto_battery.png";
        public static string PictoHomeBtnEco => "picto_home_btn_eco.png";
        public static string PictoHomeOk => "picto_home_ok.png";
        public static string PictoHomeCharge => "picto_home_charge.png";
        public static string PictoHomeStop => "picto_home_stop.png";
        public static string PictoHomePower => "picto_home_power.png";
        public static string PictoHomeReset => "picto_home_reset.png";
        public static string PictoHomeBtnDirectcharge => "picto_home_btn_directcharge.png";
        public static string PictoHomeBtnProgramed => "picto_home_btn_programed.png";
        public static string PictoHomeBtnNewprogram => "picto_home_btn_newprogram.png";

        /// <summary>
        /// The tutorial group here and the large-state group below all include the .png extension.
        /// </summary>
        public static string PictoTutoConnexion => "picto_tuto_connexion.png";
        public static string PictoTutoHistory => "picto_tuto_history.png";
        public static string PictoTutoPrograms => "picto_tuto_programs.png";
        public static string PictoTutoComplete => "picto_tuto_complete.png";
        public static string PictoTutoInfo => "picto_tuto_info.png";

        public static string PictoOffLarge => "picto_off_large.png";
        public static string PictoWaitingLarge => "picto_waiting_large.png";
        public static string PictoReadyLarge => "picto_ready_large.png";
        public static string PictoCarLarge => "picto_car_large.png";
        public static string PictoMystationsWaiting => "picto_mystations_waiting.png";
        public static string PictoMystationsProblem => "picto_mystations_problem.png";
    }
}
