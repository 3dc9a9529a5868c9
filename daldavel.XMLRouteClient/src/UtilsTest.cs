using System;
using dotUnit.Framework;

namespace daldavel.XMLRouteClient
{
	/// <summary>
	/// Checks how Utils.throwError maps the server's error codes to exceptions.
	/// </summary>
	public class UtilsTest : TestCase
	{
		public UtilsTest(string name) : base(name) {}

		public void testThrowError() {
			Assertion.AssertEquals(typeof(GeneralException), thrownBy(errorCodeType.GENERAL));
			Assertion.AssertEquals(typeof(SecurityException), thrownBy(errorCodeType.SECURITY));
			Assertion.AssertEquals(typeof(AccountStatusException), thrownBy(errorCodeType.ACCOUNT_STATUS));
			// codes without a mapping still throw
			Assertion.AssertEquals(typeof(GeneralException), thrownBy(errorCodeType.OUT_OF_SYNC));
		}

		private Type thrownBy(errorCodeType code) {
			try {
				Utils.throwError(code.ToString(), "message");
			}
			catch (Exception e) {
				Assertion.AssertEquals("message", e.Message);
				return e.GetType();
			}
			return null;
		}
	}
}
