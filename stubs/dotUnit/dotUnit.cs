// Stand-in for the dotUnit test framework, which no registry serves: only the members the
// project's tests call, plus a console entry that runs a suite of another assembly.
using System;
using System.Collections;
using System.IO;
using System.Reflection;

namespace dotUnit.Framework {
	public class AssertionException : Exception {
		public AssertionException(string message) : base(message) {}
	}

	public class Assertion {
		public static void AssertTrue(bool condition) {
			if (!condition) throw new AssertionException("expected true");
		}
		public static void AssertEquals(object expected, object actual) {
			if (!Object.Equals(expected, actual)) throw new AssertionException("expected <" + expected + "> but was <" + actual + ">");
		}
	}

	/// <summary>
	/// Each test is a public void method without arguments whose name starts with "test" in
	/// any case; it runs on a fresh instance, made with the test's name, after SetUp.
	/// </summary>
	public class TestCase {
		private string name;
		public TestCase(string name) { this.name = name; }
		protected virtual void SetUp() {}
		internal void Run() {
			SetUp();
			GetType().GetMethod(name).Invoke(this, null);
		}
	}

	public class TestSuite {
		internal string name;
		internal ArrayList tests = new ArrayList();
		public TestSuite(string name) { this.name = name; }
		public void AddTestSuite(Type type) {
			foreach (MethodInfo m in type.GetMethods()) {
				if (m.Name.ToLower().StartsWith("test") && m.ReturnType == typeof(void) && m.GetParameters().Length == 0) {
					tests.Add(new object[] {type, m.Name});
				}
			}
		}
	}
}

namespace dotUnit.Console {
	using dotUnit.Framework;

	public class ConsoleTestRunner {
		/// <summary>Runs every test, prints each failure and the counts; returns the failures.</summary>
		public static int Run(TestSuite suite) {
			int passed = 0, failed = 0;
			System.Console.WriteLine("*** " + suite.name);
			foreach (object[] test in suite.tests) {
				Type type = (Type)test[0];
				string name = (string)test[1];
				try {
					((TestCase)Activator.CreateInstance(type, new object[] {name})).Run();
					passed++;
				}
				catch (Exception e) {
					if (e is TargetInvocationException) e = e.InnerException;
					System.Console.WriteLine("FAILED " + type.Name + "." + name + ": " + e);
					failed++;
				}
			}
			System.Console.WriteLine(passed + " passed, " + failed + " failed");
			if (failed > 0) Environment.ExitCode = 1;
			return failed;
		}

		/// <summary>
		/// dotUnit.exe ASSEMBLY TYPE: runs TYPE.Suite in a domain that has ASSEMBLY's .config.
		/// </summary>
		static int Main(string[] args) {
			string assemblyFile = Path.GetFullPath(args[0]);
			if (AppDomain.CurrentDomain.IsDefaultAppDomain()) {
				AppDomainSetup setup = new AppDomainSetup();
				setup.ApplicationBase = Path.GetDirectoryName(assemblyFile);
				setup.ConfigurationFile = assemblyFile + ".config";
				AppDomain domain = AppDomain.CreateDomain("tests", null, setup);
				return domain.ExecuteAssembly(typeof(ConsoleTestRunner).Assembly.Location, args);
			}
			Type type = Assembly.LoadFrom(assemblyFile).GetType(args[1], true);
			return Run((TestSuite)type.GetProperty("Suite").GetValue(Activator.CreateInstance(type), null)) > 0 ? 1 : 0;
		}
	}
}
