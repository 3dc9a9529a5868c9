using System;
using dotUnit.Framework;
using System.Collections;
using daldavel.XMLRouteClient;

namespace daldavel.XMLRouteClient
{
	/// <summary>
	/// Integration tests that need a live routing service and pre-existing ids.
	/// </summary>
	public class SuperServerTest : TestCase
	{
		public SuperServerTest(string name) : base(name) {}
		public static SuperServerConnector scA = null;
		protected override void SetUp()
		{
			// A new connector is built per test, each resetting the certificate policy.
			scA = new SuperServerConnector(true);
		}
		public  void testCreateAccount() {
			string iid = scA.createAccount("testuser","pelnotro");
			// Expects the server to return this fixed identity id for the test user.
			Assertion.AssertEquals("1e3a4077-7345-4d19-8fb3-e7cfc67db942",iid);
		}
		public void testCreateSession() {
			string sid = scA.createSession("1e3a4077-7345-4d19-8fb3-e7cfc67db942","pelnotro");
			Console.WriteLine(sid);
		}
		public  void testFind() {
			User[] users = scA.findUsers(null,"a");
			// Fails with a null reference if nothing matches, because findUsers returns null.
			for (int i = 0; i < users.Length; i++) {
				Console.WriteLine(users[i]);
			}

		}
		public void testMessageBalance() {
			ArrayList list = scA.getMessageBalance("51e737b8-32d5-4eed-8145-d258f4b12f88");
			Console.WriteLine(list.ToString());
		}
		public void testSendMessage() {
			scA.sendMessage("4669aced-cd85-441a-84e2-4f9dc4bec926",
				"2cd1d10c-7733-487f-9314-5fee39bcdc72",
				"1e3a4077-7345-4d19-8fb3-e7cfc67db942", "hi there");
		}
	}
}
