/*
 * A Xamarin.Forms drop-down view whose open or closed state is the IsTapped flag, flipped by taps
 * on DropDownGrid. The page supplies the entries, the selection, the default text and a selection
 * command through bindable properties; CurrentItem binds two-way by default so a pick flows back
 * to the page. ChangeSelectedItem hands out a command that stores the picked entry as CurrentItem,
 * closes the list and forwards the entry's Item to DropDownItemSelectCommand. Any change of
 * CurrentItem, from the page or from a pick, also closes the list through the property-changed
 * callback.
 */
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Landalin.Calberix.GreenUp.UI.UserControls.Model;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.UI.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DropDownUserControl : ContentView
    {
        #region Fields
        public static BindableProperty ItemsProperty = BindableProperty.Create("Items", typeof(List<DropDownListItem>), typeof(DropDownUserControl), null, BindingMode.OneWay);
        /// <summary>
        /// TwoWay is only the default mode, so a binding that names no mode writes picks back to
        /// its source; the callback fires whenever the stored value changes, even when set through
        /// a binding instead of the setter.
        /// </summary>
        public static BindableProperty CurrentItemProperty = BindableProperty.Create("CurrentItem", typeof(DropDownListItem), typeof(DropDownUserControl), null, BindingMode.TwoWay, propertyChanged: CurrentItemPropertyChanged);
        public static BindableProperty DefaultTextProperty = BindableProperty.Create("DefaultText", typeof(string), typeof(DropDownUserControl), string.Empty, BindingMode.OneWay);
        public static BindableProperty DefaultIsIncludedProperty = BindableProperty.Create("DefaultIsIncluded", typeof(bool), typeof(DropDownUserControl), false, BindingMode.OneWay);
        public static BindableProperty DropDownItemSelectCommandProperty = BindableProperty.Create("DropDownItemSelectCommand", typeof(ICommand), typeof(DropDownUserControl), null, BindingMode.OneWay);
        #endregion

        #region Constructor
        public DropDownUserControl()
        {
            InitializeComponent();
            // DropDownGrid comes from the XAML, so this must follow InitializeComponent.
            var selectAction = new TapGestureRecognizer();
            selectAction.Tapped += (sender, args) =>
            {
                // Each tap toggles the list: closed opens, open closes.
                IsTapped = !IsTapped;
            };
            DropDownGrid.GestureRecognizers.Add(selectAction);
        }
        #endregion

        #region Properties
        public List<DropDownListItem> Items
        {
            get
            {
                return (List<DropDownListItem>)GetValue(ItemsProperty);
            }
            set
            {
                // Lists compare by reference here, so reassigning the same list after changing its
                // contents raises no notification.
                if (Equals(Items, value))
                {
                    return;
                }

                SetValue(ItemsProperty, value);
                OnPropertyChanged("Items");
            }
        }

        public DropDownListItem CurrentItem
        {
            get
            {
                return (DropDownListItem)GetValue(CurrentItemProperty);
            }
            set
            {
                if (Equals(CurrentItem, value))
                {
                    return;
                }

                SetValue(CurrentItemProperty, value);
                // Notifying "ChangeSelectedItem" makes bindings read that property again, which
                // yields a fresh command object.
                OnPropertyChanged("ChangeSelectedItem");
                OnPropertyChanged("CurrentItem");
            }
        }

        public string DefaultText
        {
            get
            {
                return (string)GetValue(DefaultTextProperty);
            }
            set
            {
                if (string.Equals(DefaultText, value))
                {
                    return;
                }

                SetValue(DefaultTextProperty, value);
                OnPropertyChanged("DefaultText");
            }
        }

        public bool DefaultIsIncluded
        {
            get
            {
                return (bool)GetValue(DefaultIsIncludedProperty);
            }
            set
            {
                if (DefaultIsIncluded == value)
                {
                    return;
                }

                SetValue(DefaultIsIncludedProperty, value);
                OnPropertyChanged("DefaultIsIncluded");
            }
        }

        public ICommand DropDownItemSelectCommand
        {
            get
            {
                return (ICommand)GetValue(DropDownItemSelectCommandProperty);
            }
            set
            {
                if (Equals(DropDownItemSelectCommand, value))
                {
                    return;
                }

                SetValue(DropDownItemSelectCommandProperty, value);
                OnPropertyChanged("ChangeSelectedItem");
                OnPropertyChanged("DropDownItemSelectCommand");
            }
        }

        /// <summary>
        /// A plain field rather than a bindable property, so only the OnPropertyChanged call in the
        /// setter tells bindings about changes.
        /// </summary>
        private bool isTapped;
        public bool IsTapped
        {
            get
            {
                return isTapped;
            }
            set
            {
                if (isTapped == value)
                {
                    return;
                }
                isTapped = value;
                OnPropertyChanged("IsTapped");
            }
        }

        public ICommand ChangeSelectedItem
        {
            get
            {
                // A new SafeCommand is built on each read; every instance runs the same method, so
                // holders of an older one behave the same.
                return new SafeCommand(ChangeSelectedItemExecute);
            }
        }
        #endregion

        #region Methods
        private void ChangeSelectedItemExecute(object selectedItem)
        {
            // The as cast turns null or any object that is not a DropDownListItem into null, which
            // clears the selection.
            CurrentItem = selectedItem as DropDownListItem;
            // Needed when the same entry is picked again: the CurrentItem setter returns early, so
            // the property-changed callback never closes the list.
            IsTapped = false;
            // The command gets the entry's inner Item, or null when the selection was cleared, and
            // runs after the new selection and closed state are set.
            DropDownItemSelectCommand.Execute(CurrentItem?.Item);
        }

        private static void CurrentItemPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var ctl = bindable as DropDownUserControl;
            ctl.IsTapped = false;
        }
        #endregion
    }
}
