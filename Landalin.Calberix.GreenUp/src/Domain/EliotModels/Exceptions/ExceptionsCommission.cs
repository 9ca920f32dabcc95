/*
 * Declares exceptions for a device that is already commissioned and for authentication canceled by
 * the user.
 */
using Landalin.Calberix.GreenUp.Domain.Exceptions.Eliot;
using System;

namespace Landalin.Calberix.GreenUp.Domain.EliotModels.Exceptions
{
	public class AlreadyCommissionedDeviceException : Exception
	{
		public AlreadyCommissionedDeviceException()
		{
		}
	}

	public class AuthenticationCanceledByUserException : Exception
	{
		public AuthenticationCanceledByUserException()
		{
		}
	}

}
