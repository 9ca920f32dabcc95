/*
 * Registers the control's bindable properties: a charge-mode list and a station, whose changes run
 * handler callbacks, and two commands held only for binding.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.UI.UserControls
{
    public partial class NextChargeUserControl : ContentView
    {
        /// <summary>
        /// Each new list assigned through binding reaches ItemsPropertyChanged.
        /// </summary>
        public static BindableProperty SelectionItemsProperty = BindableProperty.Create("SelectionItems", typeof(List<ModeCharge>), typeof(NextChargeUserControl), null, BindingMode.OneWay,
            propertyChanged: ItemsPropertyChanged);

        public static BindableProperty ChargeItemSelectCommandProperty = BindableProperty.Create("ChargeItemSelectCommand", typeof(ICommand), typeof(NextChargeUserControl), null, BindingMode.OneWay);

        /// <summary>
        /// Defaults to TwoWay, so a station set by the control is written back to the bound source.
        /// </summary>
        public static BindableProperty StationProperty = BindableProperty.Create("Station", typeof(StationEntity), typeof(NextChargeUserControl), null, BindingMode.TwoWay,
            propertyChanged: StationPropertyChanged);

        public static BindableProperty ChangeProgramCommandProperty = BindableProperty.Create("ChangeProgramCommand", typeof(ICommand), typeof(NextChargeUserControl), null, BindingMode.OneWay);

    }
}
