using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.UI.UserControls
{
    using Landalin.Calberix.GreenUp.Domain;

    /// <summary>
    /// Detected station user control.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetectedStationUserControl : ContentView
    {
        /// <summary>
        /// Backing field for <see cref="IsSelected" />.
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// SelectedStation bindable property.
        /// </summary>
        public static BindableProperty SelectedStationProperty =
            BindableProperty.Create(nameof(SelectedStation),
                                    typeof(StationEntity),
                                    typeof(DetectedStationUserControl),
                                    null,
                                    BindingMode.OneWay,
                                    propertyChanged: SelectionChanged);

        /// <summary>
        /// Station bindable property.
        /// </summary>
        public static BindableProperty StationProperty =
            BindableProperty.Create(nameof(Station),
                                    typeof(StationEntity),
                                    typeof(DetectedStationUserControl),
                                    null,
                                    BindingMode.OneWay,
                                    propertyChanged: SelectionChanged);

        /// <summary>
        /// OnTappedCommand bindable property.
        /// </summary>
        public static BindableProperty OnTappedCommandProperty =
            BindableProperty.Create(nameof(OnTappedCommand),
                                    typeof(ICommand),
                                    typeof(DetectedStationUserControl),
                                    null,
                                    BindingMode.OneWay);

        /// <summary>
        /// Initializes a new instance of the <see cref="Landalin.Calberix.GreenUp.UI.UserControls.DetectedStationUserControl" /> class.
        /// </summary>
        public DetectedStationUserControl()
        {
            // MainContainer and TextContainer are assigned from their XAML names here, so this
            // must run before the gesture setup below.
            InitializeComponent();

            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += (sender, e) =>
                {
                    // With no command bound, a tap does nothing. Otherwise the command receives
                    // Station, which may still be null.
                    if (OnTappedCommand != null)
                    {
                        this.OnTappedCommand.Execute(this.Station);
                    }
                };
            // The same recognizer is shared by both containers, so a tap on either one runs the
            // one handler.
            this.MainContainer.GestureRecognizers.Add(tapGesture);
            this.TextContainer.GestureRecognizers.Add(tapGesture);
        }

        /// <summary>
        /// Gets or sets the selected station.
        /// </summary>
        /// <value>The selected station.</value>
        public StationEntity SelectedStation
        {
            get
            {
                return (StationEntity)this.GetValue(SelectedStationProperty);
            }
            set
            {
                // Equal values return early, so no property change is raised for them.
                if (object.Equals(this.SelectedStation, value))
                {
                    return;
                }
                this.SetValue(SelectedStationProperty, value);
                this.OnPropertyChanged(nameof(this.SelectedStation));
            }
        }

        /// <summary>
        /// Gets or sets the station.
        /// </summary>
        /// <value>The station.</value>
        public StationEntity Station
        {
            get
            {
                return (StationEntity)this.GetValue(StationProperty);
            }
            set
            {
                // Equal values return early, so no property change is raised for them.
                if (object.Equals(this.Station, value))
                {
                    return;
                }
                this.SetValue(StationProperty, value);
                this.OnPropertyChanged(nameof(this.Station));
            }
        }

        /// <summary>
        /// Gets or sets the on tapped command.
        /// </summary>
        /// <value>The on tapped command.</value>
        public ICommand OnTappedCommand
        {
            get
            {
                return (ICommand)this.GetValue(OnTappedCommandProperty);
            }
            set
            {
                // Equal values return early, so no property change is raised for them.
                if (object.Equals(this.OnTappedCommand, value))
                {
                    return;
                }
                this.SetValue(OnTappedCommandProperty, value);
                this.OnPropertyChanged(nameof(this.OnTappedCommand));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }
            set
            {
                if (this._isSelected == value)
                {
                    return;
                }
                this._isSelected = value;
                // IsSelected is a plain property, not a bindable one. The DataTrigger in the XAML
                // reaches it through x:Reference This, so this notification is the only thing that
                // switches the background to Black90 and back.
                this.OnPropertyChanged(nameof(this.IsSelected));
            }
        }

        /// <summary>
        /// Selections the changed callback.
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        private static void SelectionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // This callback is static and shared by every instance, so the target control comes
            // from the bindable argument.
            var control = bindable as DetectedStationUserControl;
            if (control == null)
            {
                return;
            }
            // IsSelected is recomputed when SelectedStation or Station changes, in either order. A
            // null selection always clears it.
            control.IsSelected = control.SelectedStation != null && control.SelectedStation.Equals(control.Station);
        }
    }

}
