/*
 * Wraps one Windows MCI device. It drives the device with text commands sent through winmm's
 * mciSendString, under an alias given to the constructor. Open picks an MCI device type from the
 * file extension and, when given a window handle, embeds the output as a child of that window.
 * Every other command first checks the open flag and returns false, -1 or an empty size when
 * nothing is open. All commands go through SSendString, which returns MCI's reply text and passes
 * error codes to SGetError. Positions passed in are multiplied by 100, and positions read back are
 * divided by 100.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;

namespace English.Sound
{
	internal class Device
	{
		public enum Statuses
		{
			Playing,
			Stopping,
			Unknown,
		}
		/// <summary>
		/// The last file given to Open, named in error messages; status queries go by the open flag.
		/// </summary>
		private string strFile = "";
		/// <summary>
		/// MCI alias used in every command string; each subclass passes its own fixed one.
		/// </summary>
		private string deviceID = "";
		/// <summary>
		/// Last file for which an error box was shown; SGetError compares it with strFile so that
		/// repeated errors on the same file show only one message.
		/// </summary>
		private string errFile = "";
		private bool open = false;
		[ DllImport( "winmm.dll", EntryPoint="mciSendStringA" )]
		public static extern int mciSendString( string strCommand, StringBuilder strReturn, int iReturnLength, IntPtr hwndCallback );
		[ DllImport( "winmm.dll", EntryPoint="mciGetErrorString" )]
		private static extern int mciGetErrorString( int l1, StringBuilder s1, int l2 );

		public Device( string deviceID )
		{
			this.deviceID = deviceID;
		}

		protected virtual void Dispose( bool disposing )
		{
			Close();
		}

		public bool IsPlay()
		{
			Statuses status = GetStatus();
			switch( status )
			{
				case Statuses.Playing:
					return true;
				default:
					return false;
			}
		}

		public bool IsStop()
		{
			Statuses status = GetStatus();
			switch( status )
			{
				case Statuses.Stopping:
					return true;
				default:
					return false;
			}
		}

		public string StatusStr()
		{
			switch( GetStatus() )
			{
				case Statuses.Playing:
					return "Play";
				case Statuses.Stopping:
					return "Stop";
				case Statuses.Unknown:
					return "Unknown";
			}
			return "";
		}

		public virtual bool Close()
		{
			if( !open )
				return false;
			SSendString( "Close " + deviceID );
			open = false;
			return true;
		}

		public virtual bool Seek( int sec )
		{
			if( !open )
				return false;
			// Example: Seek(5) sends "seek alias to 500", and GetPosition divides the reply by 100
			// again.
			sec *= 100;
			SSendString( "seek " + deviceID + " to " + sec.ToString() );
			return true;
		}

		public int GetLength()
		{
			if( !open )
				return -1;
			string sLength = SSendString( "status " + deviceID + " length" );
			// The reply is parsed as a double, divided by 100 and truncated, so a reply of 12345
			// gives 123.
			return (int)( double.Parse( sLength ) / 100 );
		}

		public int GetPosition()
		{
			if( !open )
				return -1;
			string sPosition = SSendString( "status " + deviceID + " position" );
			int position = int.Parse( sPosition );
			position /= 100;
			return position;
		}

		private Statuses GetStatus()
		{
			// A closed device counts as stopped, so before Open IsStop is true and IsPlay is
			// false.
			if( !open )
				return Statuses.Stopping;
			string sPlay = SSendString( "status " + deviceID + " mode" );
			if( sPlay == "playing" )
			{
				return Statuses.Playing;
			}
			else if( sPlay == "stopped" )
			{
				return Statuses.Stopping;
			}
			// Any other mode reply, or an empty one, maps to Unknown.
			return Statuses.Unknown;
		}

		public virtual bool Open( string[] file, IntPtr wnd )
		{
			// Opens only the first path that exists; if none exists it returns false and leaves
			// any file already open as it was.
			for( int i = 0; i< file.Length; i++ )
			{
				string f = file[i];
				if( File.Exists( f ) )
					return Open( f, wnd );
			}
			return false;
		}

		public virtual bool Open( string file, IntPtr wnd )
		{
			// The open device is closed first, freeing the alias, even when the new file then
			// turns out to be missing.
			if( open )
				Close();
			if( !File.Exists( file ) )
			{
				return false;
			}
			else
			{
				strFile = file;
				int err = mciSendString( 
					"Open \"" + 
					strFile + 
					"\" Type " + SFindFormat( strFile ) + " Alias " + 
					deviceID +
					( wnd != IntPtr.Zero ? " parent " + wnd.ToString() + " style child" : "" ),
					null, 0, IntPtr.Zero );
				// SGetError acts only on nonzero codes; open records whether MCI accepted the
				// command.
				SGetError( err );
				open = err == 0;
				return open;
			}			
		}

		public virtual bool SetVideo()
		{
			if( !open )
				return false;
			SSendString( "set " + deviceID + " time format milliseconds" );
			return true;
		}

		public virtual bool SetVideo( int x, int y )
		{
			if( !open )
				return false;
			SSendString( "put " + deviceID + " window at 0 0 " + 
				x.ToString() + " " + y.ToString() );
			return true;
		}

		public virtual Size GetVideoSize()
		{
			if( !open )
				return new Size(0, 0);
			string size = SSendString( "where " + deviceID + " source" );
			Match match = Regex.Match( size, @"0 0 (?<width>\d+) (?<height>\d+)" );
			if( match.Success )
			{
				return new Size( 
					int.Parse( match.Groups["width"].Value ),
					int.Parse( match.Groups["height"].Value ) );
			}
			return new Size(0, 0);
		}

		public virtual bool SetSpeed( float koef )
		{
			if( !open )
				return false;
			// A zero factor is read as 1; the speed sent is 1000 divided by the factor, so 2 gives
			// 500 and 0.5 gives 2000.
			if( koef == 0 )
			{
				koef = 1;
			}
			string speed = ((int)( 1000 / koef )).ToString();
			SSendString( "set " + deviceID + " speed " + speed );
			return true;
		}

		public virtual bool Play( IntPtr wnd )
		{
			if( !open )
				return false;
			// With a window, notify is appended and the handle passed as callback, so MCI posts a
			// completion message to that window.
			SSendString( "Play " + deviceID + ( wnd != IntPtr.Zero ? " notify" : "" ), wnd );
			return true;
		}

		public virtual bool Play( int to, IntPtr wnd )
		{
			if( !open )
				return false;
			to *= 100;
			SSendString( "Play " + deviceID + " to " + to.ToString() + ( wnd != IntPtr.Zero ? " notify" : "" ), wnd );
			return true;
		}

		public virtual bool SetVolume( int val )
		{
			if( !open )
				return false;
			SSendString( "setaudio " + deviceID + " volume to " + val.ToString() );
			return true;
		}

		public virtual bool Stop()
		{
			if( !open )
				return false;
			SSendString( "Stop " + deviceID );
			return true;
		}

		private string SFindFormat( string r_strFilePath )
		{
			string lstrExtension;
			string str = "";
			// The type comes from the last four characters only, so a longer extension falls
			// through to the empty default.
			lstrExtension = r_strFilePath.Substring( r_strFilePath.Length-4 );
			switch( lstrExtension.ToLower() )
			{
				case ".mp3": 
					str = "MPEGVideo";
					break;
				case ".wav": 
					str = "Waveaudio";
					break;
				case ".cda": 
					str = "CDAudio";
					break;
				case ".wma": 
					str = "MPEGVideo";
					break;
				case ".mid": 
					str = "Sequencer";
					break;
				case ".avi": 
					str = "MPEGVideo";
					break;
				case ".mpg": 
					str = "MPEGVideo";
					break;
				default:
					str = "";
					break;
			}
			return str;
		}

		/// <summary>
		/// The reply buffer holds 128 characters; the reply text is returned even after a failed
		/// command, once the error has been reported.
		/// </summary>
		private string SSendString( string str, IntPtr wnd )
		{
			StringBuilder sb = new StringBuilder( 128 );
			int err = mciSendString( str, sb, sb.Capacity, wnd );
			if( err > 0 )
			{
				SGetError( err );
			}
			return sb.ToString();
		}

		private string SSendString( string str )
		{
			return SSendString( str, IntPtr.Zero );
		}

		private void SGetError( int err )
		{
			if( err > 0 )
			{
				// errFile is updated after the box is shown, so later errors on the same file stay
				// silent until an error on a different file is reported.
				if( strFile != errFile )
				{
					StringBuilder sb = new StringBuilder( 1280 );
					mciGetErrorString( err, sb, sb.Capacity );
					MessageBox.Show( "Ошибка с файлом " + strFile + ":\n" + sb.ToString() );
					errFile = strFile;
				}
			}
		}
	}
}
