/*
 * Partial Xamarin.Forms ContentPage whose constructor performs no setup of its own.
 */
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.UI.Resources.Core
{
    public partial class Width : ContentPage
    {
        public Width()
        {
        }
    }
}
