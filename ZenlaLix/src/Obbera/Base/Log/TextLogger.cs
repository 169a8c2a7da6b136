using System;
using System.IO;

namespace Obbera.Base.Log
{
	/// <summary>
	/// Writes time-stamped lines to one log file
	/// </summary>
	public class TextLogger
	{
		private static readonly object m_lock = new object();
		private static string m_strFileName;

		/// <summary>
		/// Chooses the log file; without bAppend the file is started anew
		/// </summary>
		public static void InitInstance(string strFileName, bool bAppend)
		{
			lock (m_lock)
			{
				m_strFileName = strFileName;
				if (!bAppend)
				{
					File.WriteAllText(m_strFileName, string.Empty);
				}
			}
		}

		public static void LogInfo(string strText)
		{
			lock (m_lock)
			{
				if (m_strFileName == null)
				{
					return;
				}
				File.AppendAllText(m_strFileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " INFO " + strText + Environment.NewLine);
			}
		}
	}
}
