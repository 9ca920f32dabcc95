using Landalin.Calberix.GreenUp.Core.UI.Pages;

namespace Landalin.Calberix.GreenUp.UI.Pickers.Pages
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class CreatePlantPickerPage : PopupPageBase
    {
    }
}
