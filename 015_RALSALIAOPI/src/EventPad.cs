/*
 * Writes timestamped, type-tagged lines to a text log file, dropping events below the configured
 * level and archiving the file once it reaches a size limit. The constructor clamps the settings.
 * Each WriteEvent call holds a per-instance lock, runs SplitLog first, then opens, writes and
 * closes the file, so no handle stays open between events.
 */
using System;
using System.IO;
using System.Text;

namespace RALSALIA.OPI
{
	internal class EventPad
	{
		public enum EventType { Info, Warning, Error};

		// Event levels passed to WriteEvent: 0 is traffic detail, 2 is flow start, end and errors.
		public static class Classify
		{
			public const int NotRelatedToIntegration = 0;
			public const int RelatedToIntegration = 2;
		}

		public static class Severity
		{
			public const int Detail = 0;
			public const int Flow = 2;
			public const int Error = 2;
		}

		private string m_FileName;
		private bool m_Append;
		private string m_TimeStampFormat;
		private int m_LogLevel;
		private int m_LogSplitSize;

		private StreamWriter m_LogFile;
		private object WriteEvent_ = new object();

		public EventPad(string FileName, bool Append, string TimeStampFormat, int LogLevel, int LogSplitSize)
		{
			m_FileName = FileName;
			m_Append = Append;
			m_TimeStampFormat = TimeStampFormat;

			// LogLevel is clamped to 0..2, the range of the levels in Classify and Severity.
			if(LogLevel < 0)
			{
				m_LogLevel = 0;
			}
			else if(LogLevel > 2)
			{
				m_LogLevel = 2;
			}
			else
			{
				m_LogLevel = LogLevel;
			}

			// LogSplitSize counts millions of bytes: 0 or below turns splitting off, 3 gives
			// 3,000,000, and anything above 10 is capped at 10,000,000.
			if(LogSplitSize < 0)
			{
				m_LogSplitSize = 0;
			}
			else if(LogSplitSize > 10)
			{
				m_LogSplitSize = 10000000;
			}
			else
			{
				m_LogSplitSize = LogSplitSize * 1000000;
			}
		}

		public string FileName
		{
			get
			{
				return m_FileName;
			}
		}
		

		public bool Append
		{
			get
			{
				return m_Append;
			}
		}
		
		public string TimeStampFormat
		{
			get
			{
				return m_TimeStampFormat;
			}
		}
		

		public int LogLevel
		{
			get
			{
				return m_LogLevel;
			}
		}

		public void WriteEvent(EventType Type, string Text, bool WriteTimeStamp, int EventLevel)
		{
			lock(WriteEvent_)
			{
				// Events below the configured level are dropped, so level 2 keeps only flow and
				// error events and level 0 keeps all.
				if(EventLevel < m_LogLevel)
				{
					return;
				}

				string Txt = "";
				if(WriteTimeStamp)
				{	
					Txt += DateTime.Now.ToString(m_TimeStampFormat) + " - ";
				}

				if(Type == EventPad.EventType.Info)
				{
					Txt += "Info : ";
				}
				else if(Type == EventPad.EventType.Warning)
				{
					Txt += "Warning : ";
				}
				else if(Type == EventPad.EventType.Error)
				{
					Txt += "Error : ";
				}
				Txt += Text;

				try
				{
					// Rotation and write failures are swallowed, so a failing log file does not
					// throw into the caller.
					SplitLog();
				}
				catch
				{
				}

				try
				{
					// With Append false each call recreates the file, leaving only the latest
					// line.
					m_LogFile = new StreamWriter(m_FileName, m_Append, Encoding.Default);
					m_LogFile.WriteLine(Txt);
					m_LogFile.Flush();
				}
				catch
				{
				}
				finally
				{
					if(m_LogFile != null)
					{
						m_LogFile.Close();
						m_LogFile = null;
					}
				}
			}
		}

		private void SplitLog()
		{
			if(m_LogSplitSize == 0)
			{
				return;
			}

			FileInfo LogFile;
			string ArchiveLogFileName;
			if(File.Exists(m_FileName))
			{
				LogFile = new FileInfo(m_FileName);
				if(LogFile.Length >= m_LogSplitSize)
				{
					// The archive keeps the directory and extension and adds a hyphen and a
					// local-time yyyyMMddHHmmss stamp, e.g. opi.log becomes opi-<stamp>.log; Copy
					// overwrites an archive of the same name before the live file is deleted.
					ArchiveLogFileName = Path.GetDirectoryName(m_FileName) + "\\" + Path.GetFileNameWithoutExtension(m_FileName) + "-" + DateTime.Now.ToString("yyyyMMddHHmmss") +  Path.GetExtension(m_FileName);
					
					File.Copy(m_FileName, ArchiveLogFileName, true);
					File.Delete(m_FileName);
				}
			}
		}
	}

	// Event level of a message by its direction: incoming traffic is detail, None is a flow event.
	internal enum MessageDirection
	{
		Incoming = 0,
		None = 2
	}
}
