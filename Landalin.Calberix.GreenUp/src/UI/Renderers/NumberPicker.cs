using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.UI.Renderers
{
    /// <summary>
    /// A scrolling wheel of strings, drawn by the Android head's NumberPickerRenderer. SelectedItem
    /// and SelectedIndex are kept in step once Items is set; either may be set (or bound) before
    /// Items, and the other follows when Items arrives. Bind whichever matches the page model:
    /// SelectedItem to a value of the list (e.g. "09" in ItemsHour), SelectedIndex to a position
    /// (an int, or a string holding one, such as "2" for the third quarter of ItemsTime).
    /// </summary>
    public class NumberPicker : View
    {
        #region Fields
        /// <summary>
        /// The values shown on the wheel. A string[] binds as is, e.g. Items="{Binding ItemsHour}".
        /// Each change raises SourceChanged.
        /// </summary>
        public static BindableProperty ItemsProperty = BindableProperty.Create("Items", typeof(IList<string>), typeof(NumberPicker), null, BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) => ((NumberPicker)bindable).OnItemsChanged());

        /// <summary>
        /// The value at SelectedIndex. Two-way by default, e.g. SelectedItem="{Binding StartHour}".
        /// A value that is not in Items leaves SelectedIndex unchanged.
        /// </summary>
        public static BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(string), typeof(NumberPicker), null, BindingMode.TwoWay,
            propertyChanging: (bindable, oldValue, newValue) => ((NumberPicker)bindable).OnSelectedItemChanging((string)newValue));

        /// <summary>
        /// Position of the selected value in Items, -1 for none. Two-way by default, e.g.
        /// SelectedIndex="{Binding StartTime}". An index outside Items leaves SelectedItem unchanged.
        /// </summary>
        public static BindableProperty SelectedIndexProperty = BindableProperty.Create("SelectedIndex", typeof(int), typeof(NumberPicker), -1, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((NumberPicker)bindable).OnSelectedIndexChanged());

        /// <summary>
        /// A font asset or file name; null or empty keeps the platform typeface.
        /// </summary>
        public static BindableProperty FontNameProperty = BindableProperty.Create("FontName", typeof(string), typeof(NumberPicker), null, BindingMode.OneWay);

        /// <summary>
        /// Text size of the wheel. The renderer sizes the wheel paint at FontSize - 2 dp whatever
        /// the value, so the default is a readable 18 rather than "unset".
        /// </summary>
        public static BindableProperty FontSizeProperty = BindableProperty.Create("FontSize", typeof(double), typeof(NumberPicker), 18d, BindingMode.OneWay);

        private bool _syncing;
        #endregion

        #region Events
        /// <summary>
        /// Raised after Items changes, before the selection is matched against the new list, so a
        /// renderer can set its range first.
        /// </summary>
        public event EventHandler SourceChanged;
        #endregion

        #region Properties
        public IList<string> Items
        {
            get { return (IList<string>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        public string SelectedItem
        {
            get { return (string)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public string FontName
        {
            get { return (string)GetValue(FontNameProperty); }
            set { SetValue(FontNameProperty, value); }
        }

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs before SelectedItem is stored, so SelectedIndex is already right when the renderer
        /// hears of the SelectedItem change and moves the wheel to SelectedIndex.
        /// </summary>
        private void OnSelectedItemChanging(string newItem)
        {
            if (_syncing || Items == null)
            {
                return;
            }

            var index = Items.IndexOf(newItem);
            if (index >= 0)
            {
                Sync(() => SelectedIndex = index);
            }
        }

        private void OnSelectedIndexChanged()
        {
            if (_syncing || Items == null || SelectedIndex < 0 || SelectedIndex >= Items.Count)
            {
                return;
            }

            var item = Items[SelectedIndex];
            Sync(() => SelectedItem = item);
        }

        /// <summary>
        /// A SelectedItem found in the new list wins; otherwise SelectedIndex picks the item.
        /// SelectedItem is then announced even if unchanged, so the wheel moves to the position.
        /// </summary>
        private void OnItemsChanged()
        {
            SourceChanged?.Invoke(this, EventArgs.Empty);

            if (Items == null)
            {
                return;
            }

            var index = Items.IndexOf(SelectedItem);
            if (index >= 0)
            {
                Sync(() => SelectedIndex = index);
            }
            else if (SelectedIndex >= 0 && SelectedIndex < Items.Count)
            {
                var item = Items[SelectedIndex];
                Sync(() => SelectedItem = item);
            }
            else
            {
                return;
            }

            OnPropertyChanged(SelectedItemProperty.PropertyName);
        }

        private void Sync(Action action)
        {
            _syncing = true;
            try
            {
                action();
            }
            finally
            {
                _syncing = false;
            }
        }
        #endregion
    }
}
