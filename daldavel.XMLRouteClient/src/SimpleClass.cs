/*
 * Integer adder exercised by SimpleTest to check that the test harness runs.
 */
namespace daldavel.XMLRouteClient
{
	public class SimpleClass
	{
		public SimpleClass()
		{
		}
	
		public int add( int a, int b ) {
			 return a+b;
		}
	}
}
