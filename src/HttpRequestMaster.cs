using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class HttpRequestMaster
{
	public static WWWForm CreateWWWForm(Dictionary<string, object> pars)
	{
		WWWForm form = new WWWForm();
		foreach (KeyValuePair<string, object> pair in pars)
		{
			form.AddField(pair.Key, pair.Value.ToString());
		}
		return form;
	}

	/// <summary>
	/// False, with the error logged, when the request failed or its reply is not a JSON object.
	/// </summary>
	public static bool CheckErrorAndDecodeData(WWW www, out Hashtable data)
	{
		data = null;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("Request failed: " + www.error);
			return false;
		}

		data = MiniJSON.jsonDecode(www.text) as Hashtable;
		if (data == null)
		{
			Debug.LogError("Bad reply: " + www.text);
		}
		return data != null;
	}
}
