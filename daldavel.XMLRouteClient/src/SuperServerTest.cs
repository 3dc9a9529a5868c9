using System;
using dotUnit.Framework;
using System.Collections;
using daldavel.XMLRouteClient;

namespace daldavel.XMLRouteClient
{
	/// <summary>
	/// Integration tests that need the routing service.
	/// </summary>
	public partial class SuperServerTest : TestCase
	{
		public SuperServerTest(string name) : base(name) {}
		public static SuperServerConnector scA = null;
		protected override void SetUp()
		{
			// A new connector is built per test, each resetting the certificate policy.
			scA = new SuperServerConnector(true);
		}
		public  void testFind() {
			scA.createAccount("anna","pelnotro");
			// findUsers returns null if nothing matches, so a matching user is made first.
			User[] users = scA.findUsers(null,"a");
			for (int i = 0; i < users.Length; i++) {
				Console.WriteLine(users[i]);
			}

		}
	}
}
