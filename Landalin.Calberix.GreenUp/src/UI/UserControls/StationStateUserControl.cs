/*
 * Exposes a bindable TapMainLayout command and its own TapView command, which runs TapMainLayout
 * with the view's BindingContext as the argument. Each change to TapMainLayout also raises a
 * change for TapView.
 */
using System.Windows.Input;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Xamarin.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.UI.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StationStateUserControl : ContentView
    {
        #region Properties

        public static BindableProperty TapMainLayoutProperty = BindableProperty.Create("TapMainLayout", typeof(ICommand), typeof(StationStateUserControl), defaultBindingMode: BindingMode.TwoWay, propertyChanged: TapMainLayoutPropertyChanged);

        private static void TapMainLayoutPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (StationStateUserControl)bindable;
            // Bindings write through SetValue and skip the setter below, so this callback also has
            // to raise the TapView change.
            control.OnPropertyChanged("TapView");
        }

        public ICommand TapMainLayout
        {
            get { return (ICommand)this.GetValue(TapMainLayoutProperty); }
            set
            {
                // Assigning the same command again leaves the value as it is and raises no
                // notifications.
                if (Equals(TapMainLayout, value))
                    return;

                SetValue(TapMainLayoutProperty, value);

                OnPropertyChanged("TapView");
                OnPropertyChanged("TapMainLayout");
            }
        }

        #endregion

        #region Constructor

        public StationStateUserControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each read builds a new SafeCommand around TapViewExecute.
        /// </summary>
        public ICommand TapView => new SafeCommand(TapViewExecute);
        /// <summary>
        /// Does nothing while TapMainLayout is null.
        /// </summary>
        void TapViewExecute() => TapMainLayout?.Execute(BindingContext);

        #endregion
    }
}
