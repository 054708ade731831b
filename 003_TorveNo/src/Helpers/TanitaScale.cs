using System;
using System.IO.Ports;
using System.Linq;
using System.Windows;

namespace TorveNo.Helpers
{
	internal sealed class TanitaScale
	{
		/// <summary>
		/// Null whenever no connection is open. Close sets it to null before disposing the old
		/// port.
		/// </summary>
		private SerialPort _port;
		private bool _exitHooked;
		/// <summary>
		/// Collects one record across several DataReceived chunks. A record starts with a chunk
		/// that begins with "{".
		/// </summary>
		private string _last = string.Empty;

		public static TanitaScale Instance { get; } = new TanitaScale();

		// Returns true when the current measurement screen consumed the record.
		public Func<string, bool> Target { get; set; }

		public bool IsOpen
		{
			get { return _port != null && _port.IsOpen; }
		}

		/// <summary>
		/// Closes any earlier port first, so calling Connect again replaces the connection. A blank
		/// name leaves the scale disconnected.
		/// </summary>
		public void Connect( Window aOwner, string aComPort )
		{
			try
			{
				Close();
				string lComPort = ( aComPort ?? string.Empty ).Trim( );
				if ( lComPort.Length == 0 )
					return;
				// Matches the name case-insensitively against the system's ports and opens the
				// port under the system's own spelling.
				string lPortName = SerialPort.GetPortNames( ).FirstOrDefault( p =>
					string.Equals( p, lComPort, StringComparison.OrdinalIgnoreCase ) );
				if ( lPortName == null )
				{
					DebugLog.Warn( "Tanita: " + lComPort + " not found", "Tanita" );
					return;
				}
				SerialPort lPort = new SerialPort( lPortName );
				lPort.DataReceived += Port_DataReceived;
				lPort.Open( );
				_port = lPort;
				DebugLog.Info( "Connected to " + lComPort + " for Tanita", "Tanita" );
				// The exit handler is hooked only once, even across reconnects.
				if ( !_exitHooked && Application.Current != null )
				{
					_exitHooked = true;
					Application.Current.Exit += ( s, e ) => Close( );
				}
			}
			catch ( Exception lException )
			{
				DebugLog.Warn( "Tanita: " + lException.Message, "Tanita" );
				Close( );
				MessageDialog.Warn( aOwner, "Tanita: " + lException.Message, null );
			}
		}

		public void Write( string aCommand )
		{
			if ( ! IsOpen )
				return;
			_port.Write( aCommand + "\n" );
		}

		public void Close( )
		{
			// Clearing the field first makes repeat calls do nothing. Each teardown step swallows
			// its own exception so the later steps still run.
			SerialPort lPort = _port;
			_port = null;
			if ( lPort == null )
				return;
			try { lPort.DataReceived -= Port_DataReceived; } catch { }
			try { if ( lPort.IsOpen ) lPort.Close( ); } catch { }
			try { lPort.Dispose( ); } catch { }
		}

		private void Port_DataReceived( object sender, SerialDataReceivedEventArgs e )
		{
			string lData;
			try { lData = ( ( SerialPort )sender ).ReadExisting( ); }
			catch ( Exception lException )
			{
				DebugLog.Warn( "Tanita: read: " + lException.Message, "Tanita" );
				return;
			}
			// Drops chunks starting with "@". Other chunks are ignored unless they start a record
			// or one is already in progress.
			if ( lData.StartsWith( "@" ) || ( ! lData.StartsWith( "{" ) && ! _last.Contains( "{" ) ) )
				return;
			// For example, a chunk "{..Wk" restarts the buffer, and a following chunk
			// ",CS..TI..IF" is appended and completes it.
			_last = ( lData.StartsWith( "{" ) ? lData : _last + lData );
			if ( ! _last.Contains( "Wk" ) || ! _last.Contains( ",CS" ) || ! _last.Contains( "TI" ) || ! _last.Contains( "IF" ) )
				return;
			string lResult = _last;
			// The buffer is cleared before dispatch so the next record starts empty.
			_last = string.Empty;
			Application lApplication = Application.Current;
			if ( lApplication == null )
				return;
			// DataReceived runs on a worker thread, so Target is called through the UI dispatcher,
			// and its exceptions are logged there.
			lApplication.Dispatcher.BeginInvoke( ( Action ) ( ( ) =>
			{
				DebugLog.Info( lResult, "Tanita" );
				try
				{
					if ( Target?.Invoke( lResult ) == true )
						_last = string.Empty;
				}
				catch ( Exception lException )
				{
					DebugLog.Warn( "Tanita: " + lException.Message, "Tanita" );
				}
			} ) );
		}
	}
}
