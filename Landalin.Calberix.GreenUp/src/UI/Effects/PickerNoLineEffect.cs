/*
 * Routing effect resolved by platform code registered as GreenUpEffects.PickerNoLineEffect.
 */
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.UI.Effects
{
    public class PickerNoLineEffect : RoutingEffect
    {
        public PickerNoLineEffect() : base($"GreenUpEffects.{nameof(PickerNoLineEffect)}")
        {
        }
    }
}
