/*
 * Sanity test: adding 3 and 5 through SimpleClass must give 8, showing that the runner finds and
 * executes test cases.
 */
using dotUnit.Framework;

namespace daldavel.XMLRouteClient
{
	public class SimpleTest : dotUnit.Framework.TestCase {
		public SimpleTest( string name ) : base( name ) { }

		public void TestSimple() {
			SimpleClass s = new SimpleClass();
			Assertion.AssertTrue( s.add( 3, 5 ) == 8 );
		}
	}
}
