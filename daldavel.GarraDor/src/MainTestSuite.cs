using dotUnit.Framework;
namespace daldavel.GarraDor {
  public class MainTestSuite {
  
  	public MainTestSuite() {}
  	
  	/// <summary>
  	/// Builds a fresh suite on every read, so each caller gets its own copy.
  	/// </summary>
  	public TestSuite Suite { 
  		get { 
  			TestSuite suite = new  TestSuite("GarraDor dot.net Test Suite");
  			suite.AddTestSuite(typeof (SimpleTest));
  			suite.AddTestSuite(typeof (UtilsTest));
  			suite.AddTestSuite(typeof (ControllerTest));
  			suite.AddTestSuite(typeof (PelnotroControlPanelTest));
  			return suite; 
  		} 
  	}
  	
  }
}
