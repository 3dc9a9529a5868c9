/*
 * Console entry point that prints a greeting and then runs the combined test suite through the
 * dotUnit console runner. The Suite property builds a new TestSuite each time it is read.
 */
using System;
using dotUnit.Framework;
using dotUnit.Console;
namespace daldavel.XMLRouteClient {
	class MainClass
	{
		[STAThread]static void Main(string[] args)
		{
			Console.WriteLine("hello world!");
			ConsoleTestRunner.Run(new MainTestSuite().Suite);
		}
	}
	public class MainTestSuite
	{
		public TestSuite Suite
		{
			get
			{
				TestSuite suite = new TestSuite("XML Route dot.net Test Suite");
				suite.AddTestSuite(typeof(SimpleTest));
				suite.AddTestSuite(typeof(SuperServerTest));
				suite.AddTestSuite(typeof(CryptoTest));
				suite.AddTestSuite(typeof(UtilsTest));
				return suite;
			}
		}
	}


}
