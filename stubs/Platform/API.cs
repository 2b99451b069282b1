// Stand-in for the publisher SDK behind ElneRo.API: sign-in succeeds with a uid and token kept in the data folder; billing answers the product query and refuses purchases (unpaid); account switch/bind/transfer and web login fail; clipboard and local notifications stay in memory.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ElneRo
{
	public class API : MonoBehaviourSingleton<API>
	{
		public delegate void Callback(bool isSuccess, object userData);

		public class UserInfo
		{
			public string uid;
			public string token;
		}

		public class SwitchAndBindInfo
		{
			public string type = "";
		}

		public class WebLoginInfo
		{
			public string account = "";
			public string password = "";
		}

		public class Product
		{
			public string id;
			public string currencyCode;
			public string price;
		}

		public class ProductInfo
		{
			public List<Product> products = new List<Product>();
		}

		public class LocalNotification
		{
			public string title;
			public string message;
			public int delaySeconds;
		}

		/// <summary>Last text copied through CopyTextToClipboard.</summary>
		public static string Clipboard { get; private set; }

		/// <summary>Local notifications registered and not cleared.</summary>
		public static readonly List<LocalNotification> LocalNotifications = new List<LocalNotification>();

		/// <summary>The products of the last query.</summary>
		ProductInfo m_ProductInfo = new ProductInfo();

		static API()
		{
			EngineLoop.OnReset += () =>
			{
				Clipboard = null;
				LocalNotifications.Clear();
			};
		}

		static void Answer(Callback cb, bool isSuccess, object userData)
		{
			if (cb != null)
			{
				EngineLoop.Post(() => cb(isSuccess, userData));
			}
		}

		/// <summary>Analytics events go to a service that is not reached.</summary>
		public static void EventLog(string eventName, params string[] values)
		{
		}

		public void InformalLogin(Callback cb)
		{
			GetUserInfo();
			Answer(cb, true, null);
		}

		public void GalleTecAuth(string language, Callback cb, object userData)
		{
			GetUserInfo();
			Answer(cb, true, userData);
		}

		/// <summary>The account of this data folder: made on first use and kept in PlatformAccount.txt (uid, then token).</summary>
		public UserInfo GetUserInfo()
		{
			string path = Path.Combine(Application.persistentDataPath, "PlatformAccount.txt");
			if (File.Exists(path))
			{
				string[] lines = File.ReadAllLines(path);
				if (lines.Length >= 2)
				{
					return new UserInfo { uid = lines[0], token = lines[1] };
				}
			}
			var info = new UserInfo { uid = Guid.NewGuid().ToString("N").Substring(0, 16), token = Guid.NewGuid().ToString("N") };
			File.WriteAllLines(path, new[] { info.uid, info.token });
			return info;
		}

		public void SetToolListInfo(string uid, string serverId)
		{
		}

		/// <summary>The SDK's tool list is never shown, so no VIP bind calls back.</summary>
		public void ToollistVIPCallback(Callback cb)
		{
		}

		/// <summary>No account is switched on iOS, so this never calls back.</summary>
		public void RegisteriOSSwitchCallback(Callback cb)
		{
		}

		public void AccountSwitchAndBind(Callback cb, object userData = null)
		{
			Answer(cb, false, userData);
		}

		public SwitchAndBindInfo GetSwitchAndBindInfo()
		{
			return new SwitchAndBindInfo();
		}

		public void TransferAccount(string uid, string level, Callback cb, object userData)
		{
			Answer(cb, false, userData);
		}

		public void WebLogin(Callback cb, object userData)
		{
			Answer(cb, false, userData);
		}

		public WebLoginInfo GetWebLoginInfo()
		{
			return new WebLoginInfo();
		}

		public void CopyTextToClipboard(string text)
		{
			Clipboard = text;
		}

		public void iOSIAPInit(string[] productIds, Callback cb, object userData)
		{
			Answer(cb, false, userData);
		}

		/// <summary>The query succeeds: the queried ids become the known products, with no price or currency.</summary>
		public void QueryProductInfo(string[] productIds, string publicKey, Callback cb)
		{
			m_ProductInfo = new ProductInfo();
			foreach (string id in productIds)
			{
				m_ProductInfo.products.Add(new Product { id = id });
			}
			Answer(cb, true, null);
		}

		public ProductInfo GetProductInfo()
		{
			return m_ProductInfo;
		}

		/// <summary>Nothing is paid: the purchase fails.</summary>
		public void Purchase(string productId, string gameOrder, string serverTransactionId, string platformId, string publicKey, Callback cb)
		{
			Answer(cb, false, null);
		}

		public void RegisterLocalNotification(string title, string message, int delaySeconds)
		{
			LocalNotifications.Add(new LocalNotification { title = title, message = message, delaySeconds = delaySeconds });
		}

		public void ClearLocalNotification()
		{
			LocalNotifications.Clear();
		}

		public void AFUninstall(string fcmToken)
		{
		}
	}
}
