/*
 * Presents one station as a reusable view that passes taps and delete requests to commands
 * supplied by its parent. Station and the two command properties are two-way bindable. TapItem and
 * DeleteStation wrap those commands so they run with the current Station as their parameter. Each
 * setter ignores equal values and raises change notices for the wrappers it feeds.
 */
using Landalin.Calberix.GreenUp.Domain;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.UI.UserControls
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class OneStationUserControl : ContentView
	{ 
		public OneStationUserControl ()
		{
			InitializeComponent();

			var tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped += (s, e) =>
			{
				// handle the tap
				DropDownIsOpen = !DropDownIsOpen;
			};
		}

		public static BindableProperty StationProperty = BindableProperty.Create("Station", typeof(StationEntity), typeof(OneStationUserControl), null, BindingMode.TwoWay, null, null, null, null, null);

		public StationEntity Station
		{
			get { return (StationEntity)GetValue(StationProperty); }
			set
			{
				if (Equals(Station, value)) return;
				SetValue(StationProperty, value);
				// TapItem and DeleteStation read Station when they run, so these notices prompt
				// bound controls to fetch fresh wrappers.
				OnPropertyChanged("TapItem");
				OnPropertyChanged("DeleteStation");
				OnPropertyChanged("Station");
			}
		}

		public static BindableProperty TapItemCommandProperty = BindableProperty.Create("TapItemCommand", typeof(System.Windows.Input.ICommand), typeof(OneStationUserControl), null, BindingMode.TwoWay, null, null, null, null, null);

		public System.Windows.Input.ICommand TapItemCommand
		{
			get { return (System.Windows.Input.ICommand)GetValue(TapItemCommandProperty); }
			set
			{
				if (Equals(TapItemCommand, value)) return;
				SetValue(TapItemCommandProperty, value);
				OnPropertyChanged("TapItem");
				OnPropertyChanged("TapItemCommand");
			}
		}

		public System.Windows.Input.ICommand TapItem
		{
			get
			{
				// A new Command is built on every get. It reads TapItemCommand and Station only
				// when executed, so TapItemCommand must be set by then.
				return new Command(() =>
				{
					TapItemCommand.Execute(Station);
				});
			}
		}

		public static BindableProperty DeleteStationCommandProperty = BindableProperty.Create("DeleteStationCommand", typeof(System.Windows.Input.ICommand), typeof(OneStationUserControl), null, BindingMode.TwoWay, null, null, null, null, null);

		public System.Windows.Input.ICommand DeleteStationCommand
		{
			get { return (System.Windows.Input.ICommand)GetValue(DeleteStationCommandProperty); }
			set
			{
				if (Equals(DeleteStationCommand, value)) return;
				SetValue(DeleteStationCommandProperty, value);
				OnPropertyChanged("DeleteStation");
				OnPropertyChanged("DeleteStationCommand");
			}
		}

		public System.Windows.Input.ICommand DeleteStation
		{
			get
			{
				// Same pattern as TapItem: the current Station goes to DeleteStationCommand at
				// execution time.
				return new Command(() =>
				{
					DeleteStationCommand.Execute(Station);
				});
			}
		}

		/// <summary>
		/// Plain backing field, not a bindable property, so only the setter below changes it and
		/// raises notices.
		/// </summary>
		private bool dropDownIsOpen;
		public bool DropDownIsOpen
		{
			get
			{
				return dropDownIsOpen;
			}
			set
			{
				if (dropDownIsOpen == value)
					return;
				dropDownIsOpen = value;
				OnPropertyChanged("DropDownIsOpen");
			}
		}
	}
}
