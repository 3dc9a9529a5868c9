/*
 * Minimal dotUnit test case whose single assertion always passes.
 */
using System;
using dotUnit.Framework;
namespace daldavel.GarraDor {
  public class SimpleTest:TestCase {
  
  	public SimpleTest(String name) : base(name) {}
  
  	public void TestSimple() {
  		Assertion.AssertTrue(true);
  	}
  
  }
}
