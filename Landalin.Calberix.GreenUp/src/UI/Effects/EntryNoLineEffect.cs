/*
 * Routing effect resolved by platform code registered as GreenUpEffects.EntryNoLineEffect.
 */
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.UI.Effects
{
public class EntryNoLineEffect : RoutingEffect
{
    public EntryNoLineEffect() : base($"GreenUpEffects.{nameof(EntryNoLineEffect)}")
    {
    }
    
}
}
