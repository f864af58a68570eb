/*
 * Keeps one shared client that fetches a theme catalogue as XML over HTTP and starts theme file
 * downloads, going through a proxy when one is set. SetProxy stores a host and port.
 * DownloadThemes and DownloadFile both read that host and port when they build their WebClient.
 * GetThemes calls DownloadThemes for one version folder, turns each child of the root element into
 * a SiteTheme, and appends it to the caller's list.
 */
using System;
using System.Collections;
using System.Net;
using System.ComponentModel;
using System.Xml;
using English.Types;


namespace English.Inet
{
	public class Main : IInet
	{
		private static IInet inet;

		/// <summary>
		/// Creates the instance on the first call and returns that same object afterwards; the
		/// private constructor prevents any other instance.
		/// </summary>
		public static IInet CreateInstance()
		{
			if(inet == null)
			{
				inet = new Main();
			}

			return inet;
		}

		string url_themes = "http://themes.example/pr/themes/";
		string url = "";
		int port = 0;


		private Main()
		{
				
		}


		/// <summary>
		/// An empty url means no proxy; both download methods check for this before setting
		/// WebClient.Proxy.
		/// </summary>
		public void SetProxy(string url, int port) 
		{ 
			this.url = url;
			this.port = port;
		}
		
		public void GetThemes(string version, ArrayList arr)
		{
			string xml = DownloadThemes(version);
			
			try
			{   
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(xml);
				XmlElement root = doc.DocumentElement;
				
				foreach(XmlNode n in root.ChildNodes)
				{
					SiteTheme sTheme = new SiteTheme();
					sTheme.Title = n["Title"].InnerText;
					// A child element whose Title is empty is still added to the list, but only
					// its Title is filled in.
					if(sTheme.Title != "")
					{
						sTheme.Name = n["Name"].InnerText;
						// A non-numeric Price or a missing element throws here, and the catch
						// turns that into one generic bad-response error.
						sTheme.Price = int.Parse(n["Price"].InnerText);
						sTheme.FileSize = n["FileSize"].InnerText;
						sTheme.Phrases = n["Phrases"].InnerText;
						sTheme.Format = n["Format"].InnerText;
						sTheme.Date = n["Date"].InnerText;
						sTheme.FileSize = n["FileSize"].InnerText;
						sTheme.Path = n["PathFile"].InnerText;
					}
					arr.Add(sTheme);
				}
			}
			catch(Exception ex)
			{
				throw new Exception("Не верный ответ от сервера");
			}
		}

		
		public string DownloadThemes(string version)
		{
			
			try
			{
				WebClient wc = new WebClient();
				if(this.url != "")
				{
                    // The proxy address is host and port joined with a colon, for example
                    // "proxy.local" and 8080 give "proxy.local:8080".
                    WebProxy proxy = new WebProxy(this.url + ":" + this.port.ToString());
					wc.Proxy = proxy;
				}
				byte[] page = wc.DownloadData(url_themes+version+"/");
				return System.Text.Encoding.Default.GetString(page);
			}
			catch(Exception ex)
			{
				throw new Exception("Не удается соединится с сервером");
			}
		}

		public void DownloadFile(string theme, string fileName,
			DownloadProgressChangedEventHandler handler1, AsyncCompletedEventHandler handler2)
		{
			WebClient webClient = new WebClient();
				
			webClient.DownloadProgressChanged += handler1;
			webClient.DownloadFileCompleted += handler2;
				
			if(this.url != "")
			{
                WebProxy proxy = new WebProxy(this.url + ":" + this.port.ToString());
				webClient.Proxy = proxy;
			}

			try
			{
				// DownloadFileAsync returns at once. An error while starting, such as a malformed
				// URI, is sent to handler2 as a completed-with-error event, so the caller handles
				// failures in one place.
				webClient.DownloadFileAsync(new Uri(theme), fileName);
			}
			catch(Exception ex){ handler2(webClient, new AsyncCompletedEventArgs(ex, false, null)); }
		}
	}
}
