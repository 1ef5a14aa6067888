/*
 * Sends commands to one fixed HTTP endpoint as a form with cmd and json fields, through UCSS, and
 * turns the replies into messages. In the default path a reply is decoded as UTF-8 JSON and
 * rebroadcast through MessageDispatcher under a name built from the reply's cmd field. One
 * overload instead hands the raw bytes to a caller's delegate, and POSTRequestForAll uses its own
 * name prefix. HTTP errors and timeouts go to Config's handlers in all three.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using LitJson;
using com.ootii.Messages;
using Ucss;



public class APIController : MonoBehaviour {

	private const string API_PATH = "http://content.example/app/api/";

	/// <summary>
	/// Same shape as a UCSS bytes handler (reply bytes plus transaction id), so a caller's callback
	/// receives the raw reply unchanged.
	/// </summary>
	public delegate void callbackDelegate(byte[] bytes, string transactionId);

	public static void POSTRequest(string cmd){
		POSTRequest(cmd, null);
	}

	public static void POSTRequest(string cmd, string jsonStr){
		

		// Null inputs become empty strings so both form fields are always sent.
		if (cmd == null)
		{
			cmd = string.Empty;
		}

		if (jsonStr == null)
		{
			jsonStr = string.Empty;
		}

		WWWForm form = new WWWForm();

		form.AddField("cmd", cmd);
		form.AddField("json", jsonStr);


		Debug.Log("API to: " + API_PATH + " cmd: " + cmd);

		UCSS.HTTP.PostForm(
			API_PATH, 
			form, 
			new EventHandlerHTTPBytes(OnPostCompleted),
			new EventHandlerServiceError(Config.OnHTTPError), 
			new EventHandlerServiceTimeOut(Config.OnHTTPTimeout),
			10
		);

	}

	public static void POSTRequest(string cmd, string jsonStr, callbackDelegate callbackOK){
		

		if (cmd == null)
		{
			cmd = string.Empty;
		}

		if (jsonStr == null)
		{
			jsonStr = string.Empty;
		}

		WWWForm form = new WWWForm();

		form.AddField("cmd", cmd);
		form.AddField("json", jsonStr);


		Debug.Log("API to: " + API_PATH + " cmd: " + cmd);

		UCSS.HTTP.PostForm(
			API_PATH, 
			form, 
			new EventHandlerHTTPBytes(callbackOK.Invoke),
			new EventHandlerServiceError(Config.OnHTTPError), 
			new EventHandlerServiceTimeOut(Config.OnHTTPTimeout),
			10
		);

	}

	public static void POSTRequestForAll(string cmd, string jsonStr){
		

		if (cmd == null)
		{
			cmd = string.Empty;
		}

		if (jsonStr == null)
		{
			jsonStr = string.Empty;
		}

		WWWForm form = new WWWForm();

		form.AddField("cmd", cmd);
		form.AddField("json", jsonStr);


		Debug.Log("API to: " + API_PATH + " cmd: " + cmd);

		UCSS.HTTP.PostForm(
			API_PATH, 
			form, 
			new EventHandlerHTTPBytes(OnPostCompletedForAll),
			new EventHandlerServiceError(Config.OnHTTPError), 
			new EventHandlerServiceTimeOut(Config.OnHTTPTimeout),
			10
		);

	}

	public static void OnPostCompleted(Byte[] bytes, string transactionId){
		string json = Encoding.UTF8.GetString(bytes);
		JsonData resultJson = JsonMapper.ToObject(json);
		// The name comes from the reply's cmd field, not the request's: a reply with cmd
		// "add_download_count" is dispatched as "POST_COMPLETED_add_download_count", with the
		// whole parsed object as data.
		string cmd = Helper.Convertor.JSONData2String(resultJson["cmd"]);
		string messageType = "POST_COMPLETED_" + cmd;
		MessageDispatcher.SendMessageData(messageType, resultJson, 0);
	}


	public static void OnPostCompletedForAll(Byte[] bytes, string transactionId){
		string json = Encoding.UTF8.GetString(bytes);
		JsonData resultJson = JsonMapper.ToObject(json);
		string cmd = Helper.Convertor.JSONData2String(resultJson["cmd"]);
		// Decoded exactly as in OnPostCompleted; only the ALL_COMPLETED_ prefix differs, so
		// listeners can tell these replies apart.
		string messageType = "ALL_COMPLETED_" + cmd;
		MessageDispatcher.SendMessageData(messageType, resultJson, 0);
	}


}
