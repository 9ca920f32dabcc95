// Stand-in for the rest of the generated Android resource table (Resource.designer.cs; the head ships no Resources/ folder): the ids the code reads, and the Styleable arrays that Resource.Designer.cs fills in its static constructor.
namespace Landalin.Calberix.GreenUp.Droid
{
    public partial class Resource
    {
        /// <summary>One id per drawable the app names without extension (001's ImagePaths), looked up by name by GifImageViewRenderer; TopBarColor for ContentPageRenderer.</summary>
        public partial class Drawable
        {
            /// <summary>
            /// These are compile-time constants, so a caller in another assembly copies the value
            /// into its own code and only sees a changed value after it is rebuilt. The 46 values
            /// run one by one from 2130837504 to 2130837549 with no gap or repeat. A new drawable
            /// needs an unused value, or two names would share one id.
            /// </summary>
            public const int modale_btn_check_off = 2130837504;
            public const int modale_btn_check_on = 2130837505;
            public const int modale_btn_radio_off = 2130837506;
            public const int modale_btn_radio_on = 2130837507;
            public const int picto_battery_charge_large = 2130837508;
            public const int picto_btn_navbar_menu = 2130837509;
            public const int picto_gps = 2130837510;
            public const int picto_load_large = 2130837511;
            public const int picto_load_mystations = 2130837512;
            public const int picto_synchro = 2130837513;
            public const int picto_weblogo_large = 2130837514;
            /// <summary>
            /// The names are alphabetical up to picto_weblogo_large, and TopBarColor starts a
            /// second alphabetical run. Each value is written out, so reordering these lines would
            /// not change any id.
            /// </summary>
            public const int TopBarColor = 2130837515;
            public const int background = 2130837516;
            public const int picto_battery = 2130837517;
            public const int picto_btn_large_back = 2130837518;
            public const int picto_btn_large_delete = 2130837519;
            public const int picto_btn_large_ok = 2130837520;
            public const int picto_btn_modal_back = 2130837521;
            public const int picto_btn_modal_close = 2130837522;
            public const int picto_btn_navbar_edit = 2130837523;
            public const int picto_btn_navbar_info = 2130837524;
            public const int picto_btn_small_add = 2130837525;
            public const int picto_btn_small_down = 2130837526;
            public const int picto_btn_small_up = 2130837527;
            public const int picto_car_large = 2130837528;
            public const int picto_home_btn_directcharge = 2130837529;
            public const int picto_home_btn_eco = 2130837530;
            public const int picto_home_btn_newprogram = 2130837531;
            public const int picto_home_btn_programed = 2130837532;
            public const int picto_home_charge = 2130837533;
            public const int picto_home_ok = 2130837534;
            public const int picto_home_power = 2130837535;
            public const int picto_home_reset = 2130837536;
            public const int picto_home_stop = 2130837537;
            public const int picto_modal_bluetooth = 2130837538;
            public const int picto_modal_ohoh = 2130837539;
            public const int picto_mystations_problem = 2130837540;
            public const int picto_mystations_waiting = 2130837541;
            public const int picto_off_large = 2130837542;
            public const int picto_ready_large = 2130837543;
            public const int picto_tuto_complete = 2130837544;
            public const int picto_tuto_connexion = 2130837545;
            public const int picto_tuto_history = 2130837546;
            public const int picto_tuto_info = 2130837547;
            public const int picto_tuto_programs = 2130837548;
            /// <summary>
            /// This is the highest drawable value: 2130837504 plus 45 gives 2130837549, which
            /// matches the 46 entries.
            /// </summary>
            public const int picto_waiting_large = 2130837549;

            /// <summary>
            /// The private constructor stops the class from being instantiated, so it only groups
            /// constants. A second partial part that declares a constant with the same name would
            /// fail to compile.
            /// </summary>
            private Drawable()
            {
            }
        }

        public partial class Layout
        {
            /// <summary>
            /// Layout.Toolbar and Styleable.Toolbar sit in different nested classes, so the shared
            /// name does not clash. This one is an int and the other is an int array.
            /// </summary>
            public const int Toolbar = 2130903040;

            /// <summary>
            /// As in Drawable, this keeps Layout from being instantiated.
            /// </summary>
            private Layout()
            {
            }
        }

        public partial class Styleable
        {
            /// <summary>
            /// These are static fields, not constants: each starts null and holds nothing until its
            /// array is assigned, so a read that runs earlier sees null. None is readonly, so any
            /// code can replace an array at run time.
            /// </summary>
            public static int[] ActionBar;
            public static int[] ActionBarLayout;
            public static int[] ActionMenuItemView;
            public static int[] ActionMode;
            public static int[] ActivityChooserView;
            public static int[] AlertDialog;
            public static int[] AppBarLayout;
            public static int[] AppBarLayout_LayoutParams;
            public static int[] AppCompatImageView;
            public static int[] AppCompatTextView;
            public static int[] AppCompatTheme;
            public static int[] BottomSheetBehavior_Params;
            public static int[] ButtonBarLayout;
            public static int[] CardView;
            public static int[] CollapsingAppBarLayout_LayoutParams;
            public static int[] CollapsingToolbarLayout;
            public static int[] CompoundButton;
            public static int[] CoordinatorLayout;
            public static int[] CoordinatorLayout_LayoutParams;
            public static int[] DesignTheme;
            public static int[] DrawerArrowToggle;
            public static int[] FloatingActionButton;
            public static int[] ForegroundLinearLayout;
            public static int[] HoloCircularProgressBar;
            public static int[] LinearLayoutCompat;
            public static int[] LinearLayoutCompat_Layout;
            public static int[] ListPopupWindow;
            public static int[] MediaRouteButton;
            public static int[] MenuGroup;
            public static int[] MenuItem;
            public static int[] MenuView;
            public static int[] NavigationView;
            public static int[] PopupWindow;
            public static int[] PopupWindowBackgroundState;
            public static int[] ProgressButton;
            public static int[] RecyclerView;
            public static int[] ScrimInsetsFrameLayout;
            public static int[] ScrollingViewBehavior_Params;
            public static int[] SearchView;
            public static int[] SnackbarLayout;
            public static int[] Spinner;
            public static int[] SwitchCompat;
            public static int[] TabItem;
            public static int[] TabLayout;
            public static int[] TextAppearance;
            public static int[] TextInputLayout;
            /// <summary>
            /// Inside Styleable, names such as Theme, Toolbar, View, Spinner and AlertDialog hide
            /// the Android types with the same names, so code added to this class must write those
            /// types out in full.
            /// </summary>
            public static int[] Theme;
            public static int[] Toolbar;
            public static int[] View;
            public static int[] ViewBackgroundHelper;
            public static int[] ViewStubCompat;
        }
    }
}
