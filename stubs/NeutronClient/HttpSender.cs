// Stand-in for the Neutron client library's (Exit Games) HttpSender: posts one serialized operation over HTTP
// on a worker thread; answers wait in resultList until DispatchResultQueue hands them to Neutron on the main
// thread (the callbacks touch Unity objects). Every request goes to the server named by the environment
// variable BRAINGAME_SERVER (default http://127.0.0.1:8765): only the path of the operation's URL is kept.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Threading;

namespace DE.Exitgames.Neutron.Client
{
	public class HttpSender
	{
		public const string DEFAULT_SERVER = "http://127.0.0.1:8765";

		/// <summary>Answered operations: entries { HttpSender, GpOperation, byte[] response }.</summary>
		internal static ArrayList resultList = ArrayList.Synchronized(new ArrayList());

		/// <summary>HTTP status of the last answer, -1 while waiting.</summary>
		public int result = -1;
		public bool running;
		public bool obsolete;
		private Exception m_Error;

		public HttpSender(Neutron neutron)
		{
		}

		/// <summary>The URL with its scheme, host and port replaced by the configured server.</summary>
		public static string LocalUrl(string strUrl)
		{
			string strServer = Environment.GetEnvironmentVariable("BRAINGAME_SERVER");
			if (string.IsNullOrEmpty(strServer))
			{
				strServer = DEFAULT_SERVER;
			}
			return strServer.TrimEnd('/') + new Uri(strUrl).PathAndQuery;
		}

		public void send(GpOperation op)
		{
			byte[] request = Neutron.serializeParameters(op._parameters, false, op.opCode, op.invocID);
			string strUrl = LocalUrl(op.url);
			result = -1;
			running = true;
			Thread thread = new Thread(delegate() { Post(op, strUrl, request); });
			thread.IsBackground = true;
			thread.Start();
		}

		private void Post(GpOperation op, string strUrl, byte[] request)
		{
			try
			{
				HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(strUrl);
				webRequest.Method = "POST";
				webRequest.ContentType = "application/octet-stream";
				webRequest.Timeout = 10000;
				using (Stream stream = webRequest.GetRequestStream())
				{
					stream.Write(request, 0, request.Length);
				}
				using (HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse())
				using (MemoryStream body = new MemoryStream())
				{
					response.GetResponseStream().CopyTo(body);
					resultList.Add(new object[] { this, op, body.ToArray() });
					result = (int)response.StatusCode;
				}
			}
			catch (Exception e)
			{
				m_Error = e;
			}
			running = false;
		}

		public void setObsolete()
		{
			obsolete = true;
		}

		public void setShutDown()
		{
			obsolete = true;
			resultList.Clear();
		}

		/// <summary>Reports a failed request; Neutron.Tick retries it when its time is up.</summary>
		public void RunCheck()
		{
			Exception error = m_Error;
			if (error != null)
			{
				m_Error = null;
				Neutron.callbackListener.DebugReturn("HttpSender: " + error.Message);
			}
		}

		/// <summary>Hands the answered operations to Neutron, in order; answers of abandoned senders are dropped.</summary>
		public static void DispatchResultQueue()
		{
			while (resultList.Count > 0)
			{
				object[] entry = (object[])resultList[0];
				resultList.RemoveAt(0);
				GpOperation op = (GpOperation)entry[1];
				if (((HttpSender)entry[0]).obsolete)
				{
					continue;
				}
				op.SetResponse((byte[])entry[2]);
				if (op._opType == GpOperation.OT_POLL)
				{
					Neutron.sendQueue.Remove(op);
					Neutron.working = false;
				}
				Neutron.ReceiveResponse(op);
			}
		}
	}
}
