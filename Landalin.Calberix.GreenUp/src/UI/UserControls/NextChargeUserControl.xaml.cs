/*
 * Turns a list of charge modes into picture-labelled drop-down entries and keeps the selected
 * entry matched to the bound station's charge mode. When the mode list arrives,
 * ItemsPropertyChanged builds the entries and then runs StationPropertyChanged. That method picks
 * the entry for the station's mode and shows the create-program button only when the station has
 * no planning. It also listens to the station's own PropertyChanged, so any later change to the
 * station runs the selection again. IsProgramMode and IsDirectChargeMode are read from the
 * selected entry, so every setter that changes that entry re-announces them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Helpers.Enum;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Landalin.Calberix.GreenUp.UI.Resources.Other;
using Landalin.Calberix.GreenUp.UI.UserControls.Model;
using FreshMvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.UI.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NextChargeUserControl : ContentView
    {
        #region fields
        /// <summary>
        /// Entries built from SelectionItems. This is a plain field rather than a bindable value,
        /// so its setter raises the change notice itself.
        /// </summary>
        private List<DropDownListItem> _dropDownItems;
        /// <summary>
        /// Source for IsProgramMode and IsDirectChargeMode. StationPropertyChanged overwrites it
        /// whenever the station or the mode list changes.
        /// </summary>
        private DropDownListItem _selectedItem;
        private bool _isCreateProgramButtonVisible;
        #endregion

        #region Constructors

        public NextChargeUserControl()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Properties

        #region SelectionItems

        public List<ModeCharge> SelectionItems
        {
            get => (List<ModeCharge>) GetValue(SelectionItemsProperty);
            set
            {
                // List<T> compares by reference, so a new list with the same modes still passes
                // this guard and is stored.
                if (Equals(SelectionItems, value))
                {
                    return;
                }
                SetValue(SelectionItemsProperty, value);
                OnPropertyChanged();
            }
        }

        #endregion

        #region DropDownItems

        public List<DropDownListItem> DropDownItems
        {
            get => _dropDownItems;
            set
            {
                if (Equals(_dropDownItems, value))
                {
                    return;
                }
                _dropDownItems = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region ChargeItemSelectCommand

        public ICommand ChargeItemSelectCommand
        {
            get => (ICommand)GetValue(ChargeItemSelectCommandProperty);
            set
            {
                if (Equals(ChargeItemSelectCommand, value))
                {
                    return;
                }
                SetValue(ChargeItemSelectCommandProperty, value);
                OnPropertyChanged();
            }
        }

        #endregion

        #region Station

        public StationEntity Station
        {
            get => (StationEntity)GetValue(StationProperty);
            set
            {
                if (Equals(Station, value))
                {
                    return;
                }

                SetValue(StationProperty, value);

                // The mode flags, the selected entry and the button flag all depend on the
                // station, so bound views are told to read them again. CallChangeProgramCommmand
                // is also re-announced, so bindings fetch a fresh command.
                OnPropertyChanged(nameof(CallChangeProgramCommmand));
                OnPropertyChanged(nameof(SelectedItem));
                OnPropertyChanged(nameof(IsProgramMode));
                OnPropertyChanged(nameof(IsCreateProgramButtonVisible));
                OnPropertyChanged(nameof(IsDirectChargeMode));
                OnPropertyChanged(nameof(Station));
            }
        }

        #endregion

        #region SelectedItem

        public DropDownListItem SelectedItem
        {
            get => this._selectedItem;
            set
            {
                if (Equals(this._selectedItem, value))
                {
                    return;
                }

                this._selectedItem = value;
                OnPropertyChanged(nameof(IsProgramMode));
                OnPropertyChanged(nameof(IsCreateProgramButtonVisible));
                OnPropertyChanged(nameof(IsDirectChargeMode));
                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        #endregion

        #region ChangeProgramCommand

        public ICommand ChangeProgramCommand
        {
            get => (ICommand) GetValue(ChangeProgramCommandProperty);
            set
            {
                if (Equals(ChangeProgramCommand, value))
                {
                    return;
                }
                SetValue(ChangeProgramCommandProperty, value);

                OnPropertyChanged(nameof(CallChangeProgramCommmand));
                OnPropertyChanged(nameof(ChangeProgramCommand));
            }
        }

        /// <summary>
        /// Each read builds a new SafeCommand. It passes the station's planning to
        /// ChangeProgramCommand, or null when no station is set.
        /// </summary>
        public ICommand CallChangeProgramCommmand => new SafeCommand(() =>
        {
            ChangeProgramCommand.Execute(Station?.Planning);
        });

        #endregion

        #region IsProgramMode

        public bool IsProgramMode
        {
            get
            {
                // The null check must come first, because unboxing a null Item to ModeCharge would
                // throw.
                return SelectedItem?.Item != null && (ModeCharge)SelectedItem?.Item == ModeCharge.Planned;
            }
        }

        #endregion

        #region IsDirectChargeMode

        public bool IsDirectChargeMode =>
            SelectedItem?.Item != null && (ModeCharge) SelectedItem?.Item == ModeCharge.Permanent;

        #endregion

        #region IsCreateProgramButtonVisible

        public bool IsCreateProgramButtonVisible
        {
            get => this._isCreateProgramButtonVisible;
            set
            {
                if (_isCreateProgramButtonVisible == value)
                {
                    return;
                }

                _isCreateProgramButtonVisible = value;
                OnPropertyChanged(nameof(IsCreateProgramButtonVisible));
            }
        }
        #endregion

        #endregion

        #region Methods

        private static void StationPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var userControl = ((NextChargeUserControl)bindable);

            // If the station arrives before the entries exist, nothing is selected or subscribed
            // here. ItemsPropertyChanged calls back later with the station as the new value and
            // finishes the work.
            if (userControl.DropDownItems == null || userControl.Station == null)
            {
                return;
            }

            // trigger the station(notify bindable object) dependency property changed event.
            if ((oldValue == null && newValue != null)
                || (oldValue != null && !oldValue.Equals(newValue)))
            {
                // Subscribes once to each newly assigned station, and no longer to the one it
                // replaces, so later edits on the bound station re-run the selection. The handler
                // passes null for both values, which keeps the recursive call from subscribing
                // again.
                if (oldValue != null)
                    ((StationEntity)oldValue).PropertyChanged -= userControl.OnStationPropertyChanged;
                // Removing the handler before adding it keeps a single subscription when the same
                // station comes in twice. For example, it can arrive once as a real change and
                // again when SelectionItems is reassigned.
                userControl.Station.PropertyChanged -= userControl.OnStationPropertyChanged;
                userControl.Station.PropertyChanged += userControl.OnStationPropertyChanged;
            }

            // This runs on every station edit, so any entry picked in the meantime is replaced by
            // the one matching the station's stored mode. Find returns null when the list has no
            // match, which clears the selection. Modes not listed here leave the current selection
            // as it is.
            switch (userControl.Station.ModeCharge)
            {
                case ModeCharge.Permanent:
                    userControl.SelectedItem = userControl.DropDownItems.Find(x => (ModeCharge)x.Item == ModeCharge.Permanent);
                    break;
                case ModeCharge.Auto_HP_HC:
                    userControl.SelectedItem = userControl.DropDownItems.Find(x => (ModeCharge) x.Item == ModeCharge.Auto_HP_HC);
                    break;
                case ModeCharge.Auto_Linky:
                    // A station in Auto_Linky mode selects the Auto_HP_HC entry. No Auto_Linky
                    // entry is ever looked up.
                    userControl.SelectedItem = userControl.DropDownItems.Find(x => (ModeCharge) x.Item == ModeCharge.Auto_HP_HC);
                    break;
                case ModeCharge.Planned:
                    userControl.SelectedItem = userControl.DropDownItems.Find(x => (ModeCharge) x.Item == ModeCharge.Planned);
                    break;
                default:
                    break;
            }

            // This flag is recomputed after every station change, so it follows the planning being
            // added or removed.
            userControl.IsCreateProgramButtonVisible = userControl.Station.Planning == null;

        }

        private void OnStationPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Null for both the old and the new value skips the subscription block but still
            // re-runs the selection and the button check.
            StationPropertyChanged(this, null, null);
        }

        private static void ItemsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var customControl = ((NextChargeUserControl)bindable);

            // A null list leaves the existing entries and selection untouched.
            if (newValue == null)
            {
                return;
            }

            // The selection has to be redone after this, because the previous SelectedItem
            // belonged to the old list and would not be among the new entries.
            customControl.DropDownItems = ConvertItemsToDropDown((List<ModeCharge>)newValue);

            // simulate Dependant property changed for conversion. The station is passed as new, so
            // a station set before the items is subscribed now.
            StationPropertyChanged(bindable, null, customControl.Station);
        }

        /// <summary>
        /// Keeps the input order and produces one entry per mode. An empty list gives an empty
        /// result. For example, [Permanent, Planned] becomes a direct-charge entry followed by a
        /// programmed entry, each labelled by GetTranslation.
        /// </summary>
        private static List<DropDownListItem> ConvertItemsToDropDown(List<ModeCharge> items)
        {
            var results = new List<DropDownListItem>();
            string pictoName = string.Empty;
            foreach (ModeCharge item in items)
            {
                switch (item)
                {
                    case ModeCharge.Permanent:
                        pictoName = ImagePaths.PictoHomeBtnDirectcharge;
                        break;
                    case ModeCharge.Planned:
                        pictoName = ImagePaths.PictoHomeBtnProgramed;
                        break;
                    case ModeCharge.Auto_HP_HC:
                        pictoName = ImagePaths.PictoHomeBtnEco;
                        break;
                    // Auto_Linky and any other mode get an empty picture name. pictoName is reset
                    // on each pass, so a previous entry's picture is never carried over.
                    default:
                        pictoName = string.Empty;
                        break;
                }
                results.Add(new DropDownListItem(item.GetTranslation(), pictoName, item));

            }
            return results;
        }

        #endregion
    }
}
