namespace TorveNo
{
    // How a search treats the rows already shown: replace, add to, or take out.
    public enum SearchMode { New, Add, Extract }
}
