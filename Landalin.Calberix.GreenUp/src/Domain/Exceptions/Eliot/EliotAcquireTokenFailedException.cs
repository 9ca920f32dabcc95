/*
 * Adds nothing to EliotException; its implicit constructor takes the OhOhPopup_Eliot message.
 */
namespace Landalin.Calberix.GreenUp.Domain.Exceptions.Eliot
{
    public class EliotAcquireTokenFailedException : EliotException
    {
    }
}
