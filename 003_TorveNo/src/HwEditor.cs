namespace TorveNo
{
    /// <summary>How a hardware setting is edited: a printer choice, a cash drawer port, a serial port or free text.</summary>
    public enum HwEditor
    {
        Text,
        Printer,
        Drawer,
        Serial
    }
}
