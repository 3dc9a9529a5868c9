using System;

namespace daldavel.XMLRouteClient
{
	/// <summary>
	/// Raised for transport, parse and unmapped server errors.
	/// </summary>
	public class GeneralException : ApplicationException
	{
		public GeneralException(String message) : base (message) {}
	}
	
	/// <summary>
	/// Raised by Utils.throwError for server error codes _101, _102 and _111.
	/// </summary>
	public class AccountStatusException : ApplicationException
	{
		public AccountStatusException(String message) : base (message) {}
	}

	/// <summary>
	/// Raised for codes _201 and _206 to _208, and when a fetched message id does not match its
	/// notification.
	/// </summary>
	public class SecurityException : ApplicationException
	{
		public SecurityException(String message) : base (message) {}
	}
}
