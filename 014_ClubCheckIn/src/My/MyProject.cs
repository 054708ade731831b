namespace ClubCheckIn.My
{
    internal sealed partial class MyProject
    {
        private static readonly Microsoft.VisualBasic.Devices.Computer m_Computer = new Microsoft.VisualBasic.Devices.Computer();
        private static readonly MyForms m_Forms = new MyForms();

        internal static Microsoft.VisualBasic.Devices.Computer Computer
        {
            get { return m_Computer; }
        }

        internal static MyForms Forms
        {
            get { return m_Forms; }
        }

        /// <summary>
        /// Default form instances: the application's main form and the code that reaches it
        /// through MyProject.Forms.Main are one and the same window.
        /// </summary>
        internal sealed class MyForms
        {
            private global::ClubCheckIn.Main m_Main;
            private bool mMainBeingCreated;

            public global::ClubCheckIn.Main Main
            {
                get
                {
                    if (m_Main is null || m_Main.IsDisposed)
                    {
                        if (mMainBeingCreated)
                            throw new System.InvalidOperationException("The main form referred to its default instance while it was being created.");
                        mMainBeingCreated = true;
                        try
                        {
                            m_Main = new global::ClubCheckIn.Main();
                        }
                        finally
                        {
                            mMainBeingCreated = false;
                        }
                    }

                    return m_Main;
                }
            }
        }
    }
}
