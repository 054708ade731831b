namespace ClubUpgrader.My
{
    internal static class MyProject
    {
        private static readonly MyApplication m_Application = new MyApplication();

        internal static MyApplication Application
        {
            get { return m_Application; }
        }
    }

    internal sealed class MyApplication
    {
        // Installation folder to upgrade, given as first argument; empty when the upgrader finds it itself.
        public string mPath = string.Empty;
        // Edition forced by the second argument: "wpf"/"7" or "classic"/"6"; empty = taken from the installation.
        public string mEdition = string.Empty;
    }
}
