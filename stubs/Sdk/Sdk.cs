// Sign-in and billing SDK stand-ins (ThirdSDK, EtceteraAndroid, the XM SDK's Java side): calls are recorded; sign-in fails, payment answers unpaid.
using System;
using System.Collections.Generic;
using System.Text.Json;

public interface PayCallback
{
	void OnPaySuccess(string successInfo);
	void OnPayFail(string failInfo);
}

public interface ExitCallback
{
	void OnGameExit();
	void OnNo3rd();
}

public class SdkCall
{
	public string Api;
	public object[] Args;
}

// Answers go back the way the SDK's Java side answers: a JSON message sent to the XM callback object
// ({"callbackType": ..., "data": {...}}, read by the game's XMCallbackMessage.OnXMGameSdkCallback).
public static class SdkStandIn
{
	public const string GameObjectName = "XM_U3D_GAMEOBJECT_NAME";
	public const string CallbackMethod = "OnXMGameSdkCallback";

	public static readonly List<SdkCall> Calls = new List<SdkCall>();

	// (object name, method, message): how a message reaches the game object; by default through the engine stand-in's SendMessage.
	public static Action<string, string, string> SendMessageToGame = (name, method, message) =>
		UnityEngine.GameObject.Find(name).SendMessage(method, message, UnityEngine.SendMessageOptions.DontRequireReceiver);

	public static void Reset()
	{
		Calls.Clear();
	}

	// The XM SDK's Java entry (AndroidJavaClass.CallStatic on its helper class): records the call and answers login, pay and charge.
	public static void JavaCall(string className, string method, object[] args)
	{
		Record(className + "." + method, args);
		string customParams = args != null && args.Length > 0 ? Convert.ToString(args[0]) : string.Empty;
		if (method == "login")
		{
			AnswerLogin(customParams);
		}
		else if (method == "pay" || method == "charge")
		{
			AnswerPayment();
		}
	}

	internal static void Record(string api, object[] args)
	{
		Calls.Add(new SdkCall { Api = api, Args = args ?? new object[0] });
	}

	// Sign-in fails.
	internal static void AnswerLogin(string customParams)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data["reason"] = "login failed";
		data["param"] = customParams;
		Send("OnLoginFailed", data);
	}

	// Payment is unpaid.
	internal static void AnswerPayment()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data["failInfo"] = "unpaid";
		Send("OnPayFail", data);
	}

	private static void Send(string callbackType, Dictionary<string, string> data)
	{
		Dictionary<string, object> message = new Dictionary<string, object>();
		message["callbackType"] = callbackType;
		message["data"] = data;
		string json = JsonSerializer.Serialize(message);
		Record("answer." + callbackType, new object[] { json });
		if (SendMessageToGame != null)
		{
			SendMessageToGame(GameObjectName, CallbackMethod, json);
		}
	}
}

public class ThirdSDK
{
	public enum eSDKType
	{
		APP,
		UC,
		SDK91,
		PP,
		SDK360,
		DownJoy,
		XiaoMi,
		MZW,
	}

	private static ThirdSDK instance;

	public static ThirdSDK Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ThirdSDK();
			}
			return instance;
		}
	}

	public void InitSDK(eSDKType type)
	{
		SdkStandIn.Record("ThirdSDK.InitSDK", new object[] { type });
	}

	public void Login()
	{
		SdkStandIn.Record("ThirdSDK.Login", null);
		SdkStandIn.AnswerLogin(string.Empty);
	}

	public void Logout()
	{
		SdkStandIn.Record("ThirdSDK.Logout", null);
	}

	public void StartPayment(int amount, string productName, string payInfo)
	{
		SdkStandIn.Record("ThirdSDK.StartPayment", new object[] { amount, productName, payInfo });
		SdkStandIn.AnswerPayment();
	}

	public void SubmitExtendData(string jsonData)
	{
		SdkStandIn.Record("ThirdSDK.SubmitExtendData", new object[] { jsonData });
	}
}

public static class EtceteraAndroid
{
	public static void showWebView(string url)
	{
		SdkStandIn.Record("EtceteraAndroid.showWebView", new object[] { url });
	}
}
