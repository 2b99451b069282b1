// Stand-in for UnityEngine.Networking.DownloadHandler and DownloadHandlerBuffer: the body a reply brought.
using System.Text;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public byte[] data { get; internal set; }

		// The body read as UTF-8; empty before the reply.
		public string text => data == null ? "" : Encoding.UTF8.GetString(data);
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
	}
}
