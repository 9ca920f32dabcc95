// Stand-in for the rest of the generated Android resource table (Resource.designer.cs; the head ships no Resources/ folder): the ids the code reads, and the Styleable arrays that Resource.Designer.cs fills in its static constructor.
namespace Landalin.Calberix.GreenUp.Droid
{
    public partial class Resource
    {
        /// <summary>One id per drawable the app names without extension (001's ImagePaths), looked up by name by GifImageViewRenderer; TopBarColor for ContentPageRenderer.</summary>
        public partial class Drawable
        {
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
            public const int TopBarColor = 2130837515;

            private Drawable()
            {
            }
        }

        public partial class Layout
        {
            public const int Toolbar = 2130903040;

            private Layout()
            {
            }
        }

        public partial class Styleable
        {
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
            public static int[] Theme;
            public static int[] Toolbar;
            public static int[] View;
            public static int[] ViewBackgroundHelper;
            public static int[] ViewStubCompat;
        }
    }
}
