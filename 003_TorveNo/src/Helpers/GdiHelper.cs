using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace TorveNo.Helpers
{
  public static class GdiHelper
  {
    private const int GR_GDIOBJECTS=0;
    private const int GR_USEROBJECTS=1;

    [DllImport("user32.dll")]
    private static extern int GetGuiResources(IntPtr hProcess,int uiFlags);

    public static int GetGdiObjectCount()
    {
      using(Process lProcess=Process.GetCurrentProcess())
        return GetGuiResources(lProcess.Handle,GR_GDIOBJECTS);
    }

    public static int GetUserObjectCount()
    {
      using(Process lProcess=Process.GetCurrentProcess())
        return GetGuiResources(lProcess.Handle,GR_USEROBJECTS);
    }
  }
}
