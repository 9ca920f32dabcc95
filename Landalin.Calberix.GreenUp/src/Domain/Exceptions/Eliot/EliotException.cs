/*
 * Base Eliot exception: without arguments it uses the GreenUpLoc.OhOhPopup_Eliot text, and
 * otherwise it uses the given message.
 */
using System;
using Landalin.Calberix.GreenUp.UI.Resources.Locations;

namespace Landalin.Calberix.GreenUp.Domain.Exceptions.Eliot
{
    public class EliotException : Exception
    {
        public EliotException(string message) : base(message)
        {

        }

        public EliotException() : base(GreenUpLoc.OhOhPopup_Eliot)
        {

        }
    }
}
