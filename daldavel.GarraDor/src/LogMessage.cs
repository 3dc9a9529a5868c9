/*
 * Plain record of one log entry: level, time and text.
 */
namespace daldavel.GarraDor
{
	using System;

	public class LogMessage
	{
		public LogMessage()
		{
		}
		public int level;
		public DateTime timestamp;
		public String message;
	}

}
