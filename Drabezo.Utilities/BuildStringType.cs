using System;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Passes strings between the club programs' windows, one window message per character: the
/// character code in lParam, and 0 to end the string. PostString sends one; BuildString takes the
/// messages received and raises StringOK with each complete string. In the global namespace, as
/// the programs that use it name it without one.
/// </summary>
public class BuildStringType
{
    private readonly StringBuilder mBuilder = new StringBuilder();

    public delegate void StringOKEventHandler(string Result);

    public event StringOKEventHandler StringOK;

    /// <summary>Adds the character in aLParam; 0 ends the string and raises StringOK.</summary>
    public void BuildString(IntPtr aLParam)
    {
        int code = aLParam.ToInt32();
        if (code != 0)
        {
            mBuilder.Append((char)code);
            return;
        }
        string result = mBuilder.ToString();
        mBuilder.Clear();
        StringOK?.Invoke(result);
    }

    /// <summary>Posts aText to the window aHandle as message aMsg, one character a message, then 0.</summary>
    public void PostString(int aHandle, int aMsg, int aWParam, string aText)
    {
        var handle = new IntPtr(aHandle);
        foreach (char c in aText ?? string.Empty) PostMessage(handle, aMsg, new IntPtr(aWParam), new IntPtr(c));
        PostMessage(handle, aMsg, new IntPtr(aWParam), IntPtr.Zero);
    }

    [DllImport("user32.dll")]
    private static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
}
