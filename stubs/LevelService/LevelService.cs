// Stand-in for the level-editor web service: answers the form field m from a JSON data file, on 127.0.0.1 only.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

public static class LevelService
{
	/// <summary>
	/// dotnet run --project stubs/LevelService -- PORT [DATAFILE]; the data file beside the binaries by default.
	/// </summary>
	public static void Main(string[] args)
	{
		string file = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "levels.json");
		Start(int.Parse(args[0]), file);
		Console.WriteLine("Level service on http://127.0.0.1:" + args[0] + "/ with " + file);
		Thread.Sleep(Timeout.Infinite);
	}

	public static HttpListener Start(int port, string file)
	{
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context = listener.GetContext();
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				string reply = Answer(file, HttpUtility.ParseQueryString(body));
				context.Response.StatusCode = reply == null ? 400 : 200;
				context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(reply ?? "unknown method"));
				context.Response.Close();
			}
		}) { IsBackground = true }.Start();
		return listener;
	}

	/// <summary>
	/// GET_BUILD_LEVELS_DATA: the whole data file. SAVE_LEVEL: stores the level under its id, or a new id
	/// when it has none or an unknown one, and answers that id. Anything else: null.
	/// </summary>
	static string Answer(string file, NameValueCollection form)
	{
		JsonObject data = JsonNode.Parse(File.ReadAllText(file)).AsObject();
		if (form["m"] == "GET_BUILD_LEVELS_DATA")
		{
			return data.ToJsonString();
		}
		if (form["m"] != "SAVE_LEVEL")
		{
			return null;
		}
		JsonArray levels = data["levels"].AsArray();
		int id = int.Parse(form["id"] ?? "0");
		int last = 0;
		JsonNode record = null;
		foreach (JsonNode level in levels)
		{
			last = Math.Max(last, (int)level["id"]);
			if ((int)level["id"] == id)
			{
				record = level;
			}
		}
		if (record == null)
		{
			id = last + 1;
			record = new JsonObject { ["id"] = id, ["stars"] = 0, ["complexity"] = 0 };
			levels.Add(record);
		}
		record["folder"] = int.Parse(form["folder"] ?? "0");
		record["data"] = JsonNode.Parse(form["data"]);
		File.WriteAllText(file, data.ToJsonString());
		return new JsonObject { ["id"] = id }.ToJsonString();
	}
}
