/*
 * Plain Exception subtype whose only constructor requires a message.
 */
using System;

namespace Landalin.Calberix.GreenUp.Domain.Exceptions
{
    public class GreenUpException : Exception
    {
        public GreenUpException(string message) : base(message)
        {
        }
    }
}
