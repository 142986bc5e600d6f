/*
 * Sends device information to a logging server through coroutines started on Global. A login
 * post's integer reply sets the global state, a log post sends JSON text, and a CD-key request
 * reads a key and date from a JSON reply. Each coroutine yields until its WWW request finishes,
 * logs any error, then disposes the request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LorbeVik;
using LitJson;

/// <summary>
/// 网络管理器
/// </summary>
public class WebManager : Singleton<WebManager>
{
	private const string URL_Login = "http://log.example:8088/log/recordARLoginLog";
	private const string URL_RecordLog = "http://log.example:8088/log/recordARLog";

	/// <summary>
	/// 初始化
	/// </summary>
	public void Init()
	{

	}


	/// <summary>
	/// 请求登录
	/// </summary>
	public void RequestLogin()
	{
		Global.StartCoroutine(IE_Login());
	}

	private IEnumerator IE_Login()
	{
		WWWForm form = new WWWForm();
		form.AddField("device", Global.g_device_id);
		form.AddField("phonetype", SystemInfo.deviceModel);

		WWW _www = new WWW(URL_Login, form);
		Debug.LogWarning("请求登陆:" + URL_Login);
		yield return _www;
		if(_www.error != null)
		{
			Debug.LogError("返回错误:" + _www.error);
		}
		else
		{
			string _data = _www.text;
			Debug.LogWarning("返回登陆设置:" + _data);
			// An empty or invalid reply leaves the global state unchanged.
			if(Utility.IsValidStr(_data))
			{
				int _state = 0;
				// A reply that is not an integer sets state 0. For example, "2" gives 2 and "ok"
				// gives 0.
				if( ! int.TryParse(_data, out _state) )
				{
					_state = 0;	
				}
				Global.SetGlobalState(_state);
			}
		}	
		
		// Disposed after both the success and the error branch.
		_www.Dispose();
		_www = null;
	}


	/// <summary>
	/// 请求服务端记录日志
	/// </summary>
	/// <param name="json_data">Json_data.</param>
	public void RequestRecordLog(string json_data)
	{
		Global.StartCoroutine(IE_RecordLog(json_data));
	}
	private IEnumerator IE_RecordLog(string json_data)
	{
		WWWForm form = new WWWForm();
		form.AddField("device", Global.g_device_id);
		form.AddField("data", json_data);
		
		WWW _www = new WWW(URL_RecordLog, form);
		yield return _www;
		if(_www.error != null)
		{
			Debug.LogError("返回错误:" + _www.error);
		}			
		
		_www.Dispose();
		_www = null;
	}

	/// <summary>
	/// 请求服务端验证码
	/// </summary>
	public void RequestCDKey()
	{
		Global.StartCoroutine(IE_CDKey());
	}
	private IEnumerator IE_CDKey()
	{
		// Sends a GET with the device, type and channel in the query string rather than a form
		// post.
		string _url = "http://log.example:8088/log/getCDK2?" + "device=" + Global.g_device_id 
			+ "&type=1" + "&channel=" + Singleton<SettingManager>.Instance.Channel;

		WWW _www = new WWW(_url);
		Debug.LogWarning("请求地址:" + _url);
		yield return _www;
		string _key = null;
		string _time = null;
		if(_www.error != null)
		{
			Debug.LogError("返回错误:" + _www.error);
		}
		else
		{
			string data = _www.text;
			// The reply must be a JSON object with "key" and "date" fields.
			JsonData json = JsonMapper.ToObject(data);
			_key = json["key"].ToString();
			_time = json["date"].ToString();
			Debug.LogWarning("返回数据: Date=" + _time);
		}	
		
		_www.Dispose();
		_www = null;
	}

}
