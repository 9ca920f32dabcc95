using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.UI.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StationStateUserControl : ContentView
    {

        public ICommand TapMainLayout { get; set; }
        #region --- TapMainLayout
        /// <summary>
        /// The binding defaults to two-way, so a command set on the control flows back to the bound
        /// source. When unset, the command is null.
        /// </summary>
        public static BindableProperty TapMainLayoutProperty =
            BindableProperty.Create(propertyName: "TapMainLayout",
                                    returnType: typeof(ICommand),
                                    declaringType: typeof(StationStateUserControl),
                                    defaultValue: default(ICommand),
                                    defaultBindingMode: BindingMode.TwoWay);
        #endregion
    }
}
