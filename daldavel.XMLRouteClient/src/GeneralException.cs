using System;

namespace daldavel.XMLRouteClient
{
	/// <summary>
	/// Raised for transport, parse, GENERAL and unmapped server errors.
	/// </summary>
	public class GeneralException : ApplicationException
	{
		public GeneralException(String message) : base (message) {}
	}
	
	/// <summary>
	/// Raised by Utils.throwError for the server error code ACCOUNT_STATUS.
	/// </summary>
	public class AccountStatusException : ApplicationException
	{
		public AccountStatusException(String message) : base (message) {}
	}

	/// <summary>
	/// Raised for the code SECURITY, and when a fetched message id does not match its
	/// notification.
	/// </summary>
	public class SecurityException : ApplicationException
	{
		public SecurityException(String message) : base (message) {}
	}
}
