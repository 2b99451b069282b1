/*
 * Finishes a pending API request: ListenPack hands a result or failure to its receive and
 * completion delegates and removes itself from the singleton's listenPackPool by packID. A global
 * onError handler can intercept non-200 outcomes, receiving the completion as an action it may run
 * later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using ElneRo;

public sealed partial class GameAPI: MonoBehaviourSingleton<GameAPI>
{
	public partial class ListenPack
	{	
		public void callAction(DataPack dataPack)
		{
			// The raw receive delegate only sees successful results; failures reach callers only
			// through callback.
			if(dataPack.apiResult && receiveback != null)
			{
				this.receiveback(dataPack);
			}

			if(Instance.listenPackPool != null)
			{
				Instance.listenPackPool.Remove(packID);
			}

			UnityAction action = delegate() 
			{
				if(callback != null)
				{
					Utility.DebugLog("isSuccess : " + dataPack.apiResult);
					Utility.DebugLog("ResponseCode : " + dataPack.errorCode);

					callback(dataPack.apiResult, dataPack.errorCode, userData);
				} 
			};

			// Any code other than 200 goes to onError, which decides whether and when the
			// completion action runs; with no handler it runs at once.
			if(dataPack.errorCode != 200 && Instance.onError != null)
			{
				Instance.onError(dataPack.errorCode, action, userData);
			} 
			else
			{
				action();
			}
		}

		public void callFailed(int errorCode, string message)
		{
			DataPack dataPack = new DataPack();
			dataPack.httpResult = false;
			dataPack.errorCode = errorCode;
			dataPack.apiResult = false;
			dataPack.message = message;

			UnityAction action = delegate() 
			{
				// Unlike callAction, pool removal happens inside the deferred action, so the pack
				// stays registered until the error handler runs it.
				if(Instance.listenPackPool != null)
				{
					Instance.listenPackPool.Remove(packID);
				}

				if(callback != null)
				{
					callback(false, dataPack.errorCode, userData);
				} 
			};

			if(Instance.onError != null)
			{
				Instance.onError(errorCode, action, userData);
			}
			else
			{
				action();
			}
		}

		public void callNoAction()
		{
			if(Instance.listenPackPool != null)
			{
				Instance.listenPackPool.Remove(packID);
			}
		}

	}

	public enum RequestType
	{
		POST, GET
	}

	public delegate void OnCallback(bool isSuccess, int errorCode, object userData);
	public delegate void OnReceive(DataPack pack);
	public delegate void OnError(int errorCode, UnityAction action, object userData);
	public delegate void NotificationDelegate(string apiText);
}
