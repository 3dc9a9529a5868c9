/*
 * Unit checks of the Utils array helpers, stored user records and the Logger's level filter, run
 * without a session.
 */
using System;
using dotUnit.Framework;

namespace daldavel.GarraDor {
  /// <summary>
  /// The rules GarraDor rests on: the array helpers, the stored records and the log levels.
  /// </summary>
  public class UtilsTest : TestCase {

  	public UtilsTest(String name) : base(name) {}

  	public void testArrayHelpers() {
  		// A null array counts as empty, and strings are appended in order.
  		String[] arr = Utils.addStringToArray(null, "a");
  		arr = Utils.addStringToArray(arr, "b");
  		Assertion.AssertEquals("a,b", String.Join(",", arr));
  		// a string already there gives back the same array
  		Assertion.AssertTrue(Utils.addStringToArray(arr, "a") == arr);
  		Assertion.AssertTrue(Utils.arrayContains(arr, "b"));
  		Assertion.AssertTrue(!Utils.arrayContains(null, "b"));
  		Assertion.AssertEquals("b", String.Join(",", Utils.removeStringFromArray(arr, "a")));
  		// Removing an absent string returns the same array, which Controller.removeDirectory leans
  		// on for unknown ids.
  		Assertion.AssertTrue(Utils.removeStringFromArray(arr, "c") == arr);
  	}

  	public void testStorage() {
  		// A fresh GUID has no record yet, so getUser gives null before the write.
  		String id = Guid.NewGuid().ToString();
  		Assertion.AssertTrue(Utils.getUser(id) == null);
  		UserDescriptorType user = new UserDescriptorType();
  		user.objectID = id;
  		user.userName = "someone";
  		user.blocked = true;
  		Utils.writeUser(user);
  		Assertion.AssertEquals("someone", Utils.getUser(id).userName);
  		Assertion.AssertTrue(Utils.getUser(id).blocked);
  		Utils.deleteObject(id);
  		Assertion.AssertTrue(Storage.getInstance().getXML(id) == null);
  	}

  	public void testLoggerLevels() {
  		// The DEBUG entry must stay out of the queue while the ERROR entry keeps its level;
  		// EndsWith allows text before the message.
  		Logger.getInstance().log(Logger.DEBUG, "debug entry");
  		Logger.getInstance().log(Logger.ERROR, "error entry");
  		bool debug = false, error = false;
  		foreach (LogMessage m in Logger.getInstance().getQueue().ToArray()) {
  			debug |= m.message.EndsWith("debug entry");
  			error |= m.message.EndsWith("error entry") && m.level == Logger.ERROR;
  		}
  		Assertion.AssertTrue(!debug && error);
  		Assertion.AssertEquals("INFO", Logger.getAsString(Logger.INFO));
  	}
  }
}
