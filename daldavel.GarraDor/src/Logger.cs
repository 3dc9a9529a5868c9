namespace daldavel.GarraDor
{
	using System;
	using System.Threading;
	using System.Collections;

	/// <summary>
	/// Process-wide logger. Entries are only queued, and whoever holds getQueue drains them.
	/// </summary>
	public class Logger
	{
		// LEVELS
		public const int DEBUG = 1;
		public const int INFO = 2;
		public const int ERROR = 3;

		// PRIVATE STATIC STUFF
		private static Logger instance = null;
		private static string syncRoot = "sdgsg";
		/// <summary>
		/// Only levels above this are kept, so DEBUG is dropped and INFO and ERROR are queued.
		/// </summary>
		private static int sens = DEBUG;

		// QUE
		Queue q = null;
		
		private Logger()
		{
			this.q = Queue.Synchronized(new Queue());
		}
		public static Logger getInstance()
		{
			lock(Logger.syncRoot)
			{
				if(Logger.instance == null)
				{
					Logger.instance = new Logger();
				}
				return Logger.instance;
			}
		}

		public void log(int level, string message)
		{
			lock(Logger.syncRoot)
			{
				if(level > Logger.sens)
				{
					LogMessage lm = new LogMessage();
					lm.level = level;
					// The thread hash code tells apart entries from different folder workers.
					lm.message = "(" + Thread.CurrentThread.GetHashCode() + "):" + message;
					lm.timestamp = System.DateTime.Now;
					q.Enqueue(lm);
				}	
			}
		}

		public Queue getQueue()
		{
			return this.q;
		}

		public static string getAsString(int level)
		{
			if(level == DEBUG)
			{
				return "DEBUG";
			}
			else if (level == INFO)
			{
				return "INFO";
			}
			else if (level == ERROR)
			{
				return "ERROR";
			}
			else
			{
				// Any other number gets this fixed text.
				return "out of your mind";
			}
		}
	}
}
