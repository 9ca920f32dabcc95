/*
 * Exception for an invalid token, derived from EliotException.
 */
using Landalin.Calberix.GreenUp.Domain.Exceptions.Eliot;

namespace Landalin.Calberix.GreenUp.Domain.EliotModels.Exceptions
{
	public class InvalidTokenException : EliotException
	{
		public InvalidTokenException()
		{
		}
	}
}
