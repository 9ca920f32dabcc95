/*
 * Routing effect resolved by platform code registered as GreenUpEffects.NavigationEffect.
 */
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.UI.Effects
{
internal class NavigationEffect : RoutingEffect
{
    public NavigationEffect() : base($"GreenUpEffects.{nameof(NavigationEffect)}")
    {
    }
}
}
