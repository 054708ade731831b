using System;
using System.Diagnostics;
namespace TorveNo.Helpers
{
	public static class MemoryHelper
	{
		public static long GetManagedMemoryMB()
		{
			return GC.GetTotalMemory(false) / 1024 / 1024;
		}

		public static long GetPrivateMemoryMB()
		{
			using (Process lCurrentProcess = Process.GetCurrentProcess())
				return lCurrentProcess.PrivateMemorySize64 / 1024 / 1024;
		}

		public static long GetWorkingSetMB()
		{
			using (Process lCurrentProcess = Process.GetCurrentProcess())
				return lCurrentProcess.WorkingSet64 / 1024 / 1024;
		}
	}
}
