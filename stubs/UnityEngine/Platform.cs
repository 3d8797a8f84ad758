// Stand-in for Unity's platform services: Application, Screen, PlayerPrefs kept in a file, Resources and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android,
		IPhonePlayer
	}

	public enum SystemLanguage
	{
		English,
		Russian
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	/// <summary>
	/// What the device reports; the host sets it.
	/// </summary>
	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void OpenURL(string url)
		{
			// This only logs, whereas Unity opens the URL on the device.
			Debug.Log("Open URL: " + url);
		}
	}

	public static class Screen
	{
		public static int sleepTimeout;
		public static int width = 720;
		public static int height = 1280;
	}

	/// <summary>
	/// Kept in a JSON file at Path, read at first use and written by Save.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string Path = System.IO.Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
		private static Dictionary<string, string> _values;

		private static Dictionary<string, string> Values
		{
			get
			{
				if (_values == null)
				{
					_values = File.Exists(Path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path)) : new Dictionary<string, string>();
				}
				return _values;
			}
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			// Values are stored as text, so GetInt on a key set by SetString parses that text and
			// throws when it is not a number, whereas Unity returns the default.
			return HasKey(key) ? int.Parse(Values[key]) : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString();
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return HasKey(key) ? Values[key] : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		/// <summary>
		/// Only this call writes the file, whereas Unity also writes PlayerPrefs when the
		/// application quits.
		/// </summary>
		public static void Save()
		{
			File.WriteAllText(Path, JsonSerializer.Serialize(Values));
		}

		public static void DeleteAll()
		{
			_values = new Dictionary<string, string>();
			File.Delete(Path);
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Texture : Object
	{
	}

	/// <summary>
	/// Reads the Resources folder beside the binaries: text files as TextAsset, images as Texture.
	/// </summary>
	public static class Resources
	{
		public static Object Load(string path, Type type)
		{
			string folder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", System.IO.Path.GetDirectoryName(path));
			string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, System.IO.Path.GetFileName(path) + ".*") : new string[0];
			if (files.Length == 0)
			{
				return null;
			}
			if (type == typeof(TextAsset))
			{
				return new TextAsset { name = path, text = File.ReadAllText(files[0]) };
			}
			return new Texture { name = path };
		}
	}

	public sealed class WWWForm
	{
		internal readonly Dictionary<string, string> Fields = new Dictionary<string, string>();

		public void AddField(string fieldName, string value)
		{
			Fields[fieldName] = value;
		}
	}

	/// <summary>
	/// A real HTTP POST of the form's fields; coroutines that yield it wait until it is done.
	/// </summary>
	public sealed class WWW
	{
		private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		private readonly Task _task;

		public string error { get; private set; }
		public string text { get; private set; }

		public WWW(string url, WWWForm form)
		{
			_task = Post(url, form);
		}

		private async Task Post(string url, WWWForm form)
		{
			try
			{
				HttpResponseMessage response = await _client.PostAsync(url, new FormUrlEncodedContent(form.Fields));
				text = await response.Content.ReadAsStringAsync();
				if (!response.IsSuccessStatusCode)
				{
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		internal void Wait()
		{
			_task.Wait();
		}
	}
}
