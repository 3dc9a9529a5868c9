using dotUnit.Framework;
namespace daldavel.GarraDor {
  public class MainTestSuite {
  
  	public MainTestSuite() {}
  	
  	/// <summary>
  	/// Builds a fresh suite on every read, so each caller gets its own copy holding only
  	/// SimpleTest.
  	/// </summary>
  	public TestSuite Suite { 
  		get { 
  			TestSuite suite = new  TestSuite("GarraDor dot.net Test Suite");
  			suite.AddTestSuite(typeof (SimpleTest));
  			return suite; 
  		} 
  	}
  	
  }
}
