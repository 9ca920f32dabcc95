/*
 * EliotException whose only constructor sets the GreenUpLoc.OhOhPopup_EliotConnection text as its
 * message.
 */
using Landalin.Calberix.GreenUp.UI.Resources.Locations;

namespace Landalin.Calberix.GreenUp.Domain.Exceptions.Eliot
{
    public class EliotConnectivityException : EliotException
    {
        public EliotConnectivityException() : base(GreenUpLoc.OhOhPopup_EliotConnection)
        {
        }
    }
}
