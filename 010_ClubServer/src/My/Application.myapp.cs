/*
 * Handles unhandled application exceptions: before the main form exists it shows the message and
 * rethrows, and afterwards it logs the message on the main form and keeps the application running.
 */
namespace ClubServer.My
{
	
	
	public class CustomExceptionHandler
	{
		
		// Methods
		public void OnThreadException(object sender, global::Microsoft.VisualBasic.ApplicationServices.UnhandledExceptionEventArgs e)
		{
			// Reads the field rather than the Main property, so this check does not create the
			// form.
			if (MyProject.Forms.m_Main == null)
			{
				if (e.Exception is global::Drabezo.TorveNo.BusinessLayer.BLException)
				{
					global::System.Windows.Forms.MessageBox.Show(((global::Drabezo.TorveNo.BusinessLayer.BLException)e.Exception).ErrorCode.ToString(), "Appllication.OnThreadException");
				}
				else
				{
					global::System.Windows.Forms.MessageBox.Show(e.Exception.Message, "Appllication.OnThreadException");
				}
				throw e.Exception;
			}
			else
			{
				MyProject.Forms.Main.AddLogError(e.Exception.Message);
			}
			e.ExitApplication = false;
		}
	}
}
