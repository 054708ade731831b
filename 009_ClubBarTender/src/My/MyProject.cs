namespace ClubBarTender.My
{
	internal static class MyProject
	{
		/// <summary>
		/// Both singletons are thread-static, so each thread gets its own application and forms
		/// instance.
		/// </summary>
		[global::System.ThreadStatic()]
		private static MyApplication m_Application = null;
		internal static MyApplication Application
		{
			[global::System.Diagnostics.DebuggerHidden()]
			get
			{
				if ((m_Application == null))
				{
					m_Application = new MyApplication();
				}
				return m_Application;
			}
		}
		
		[global::System.ThreadStatic()]
		private static MyForms m_Forms = null;
		internal static MyForms Forms
		{
			[global::System.Diagnostics.DebuggerHidden()]
			get
			{
				if ((m_Forms == null))
				{
					m_Forms = new MyForms();
				}
				return m_Forms;
			}
		}
		
		[global::System.ThreadStatic()]
		private static global::Microsoft.VisualBasic.Devices.Computer m_Computer = null;
		/// <summary>The machine the till runs on; its Name is logged with each client logon.</summary>
		internal static global::Microsoft.VisualBasic.Devices.Computer Computer
		{
			[global::System.Diagnostics.DebuggerHidden()]
			get
			{
				if ((m_Computer == null))
				{
					m_Computer = new global::Microsoft.VisualBasic.Devices.Computer();
				}
				return m_Computer;
			}
		}
		
		internal sealed class MyForms
		{
			[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
			public Main m_Main;
			
			private bool mMainBeingCreated;
			
			public Main Main
			{
				[global::System.Diagnostics.DebuggerHidden()]
				get
				{
					// A disposed main form is replaced by a new one on the next access.
					if ((m_Main == null) || m_Main.IsDisposed)
					{
						// Guards against the form's constructor reading this property, which would
						// otherwise recurse without end.
						if (mMainBeingCreated)
						{
							throw new global::System.InvalidOperationException("An error occurred creating the form. The form referred to itself during construction from a default instance, which led to infinite recursion.  Within the Form's constructor refer to the form using 'Me.'");
						}
						mMainBeingCreated = true;
						try
						{
							m_Main = global::System.Activator.CreateInstance<Main>();
						}
						catch (global::System.Reflection.TargetInvocationException ex) when (ex.InnerException != null)
						{
							throw new global::System.InvalidOperationException("An error occurred creating the form. See Exception.InnerException for details.  The error is: " + ex.InnerException.Message, ex.InnerException);
						}
						finally
						{
							mMainBeingCreated = false;
						}
					}
					return m_Main;
				}
				[global::System.Diagnostics.DebuggerHidden()]
				set
				{
					// Only null may be assigned; doing so disposes the current form and clears the
					// field.
					if (ReferenceEquals(value, m_Main))
					{
						return;
					}
					if (value != null)
					{
						throw new global::System.ArgumentException("Property can only be set to Nothing");
					}
					this.Dispose__Instance__(ref m_Main);
				}
			}
			
			[global::System.Diagnostics.DebuggerHidden()]
			private void Dispose__Instance__<T>(ref T instance) where T : global::System.Windows.Forms.Form
			{
				instance.Dispose();
				instance = null;
			}
		}
	}
	
}
