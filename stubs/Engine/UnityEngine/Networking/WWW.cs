// Stand-in for UnityEngine.WWW: a GET made as a UnityWebRequest; its texture is blank (no image decoding).
using System;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly UnityWebRequest request;
		Texture2D m_Texture;

		public WWW(string url)
		{
			// A CDN that is not reached must not hold the player's wait for pending requests for long.
			request = UnityWebRequest.Get(url);
			request.timeout = 10;
			request.SendWebRequest();
		}

		public bool isDone => request.isDone;

		public override bool keepWaiting => !request.isDone;

		public string error => request.error;

		// Unity's 8x8 stand-in image, here blank whether or not the download worked.
		public Texture2D texture => m_Texture ?? (m_Texture = new Texture2D(8, 8));

		// Without image decoding the texture keeps its size and stays blank.
		public void LoadImageIntoTexture(Texture2D texture) { }

		public void Dispose() => request.Dispose();
	}
}
