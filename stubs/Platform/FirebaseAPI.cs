// Stand-in for Firebase Cloud Messaging behind FirebaseAPI: no push token and no message ever arrive.
using System;
using System.Collections.Generic;
using ElneRo;

public class FirebaseAPI : MonoBehaviourSingleton<FirebaseAPI>
{
	public void Init(Action<string> onTokenReceived, Action<string, IDictionary<string, string>> onMessage)
	{
	}
}
