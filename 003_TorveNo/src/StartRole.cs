namespace TorveNo
{
    // The roles the start screen has default layouts for.
    public enum StartRole { Manager, Reception, Other }
}
