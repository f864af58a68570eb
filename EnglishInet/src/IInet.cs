/*
 * Contract for getting themes by version, downloading a file with progress and completion
 * handlers, and setting a proxy by URL and port.
 */
using System.Collections;
using System.Net;
using System.ComponentModel;

namespace English.Inet
{
	public interface IInet
	{
		void GetThemes(string version, ArrayList arr);

		void DownloadFile(string src, string fileName,
			DownloadProgressChangedEventHandler handler1, AsyncCompletedEventHandler handler2);

		void SetProxy(string url, int port);
	}
}
