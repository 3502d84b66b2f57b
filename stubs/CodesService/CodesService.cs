// Stand-in for the codes service behind AmpApi: redeems the codes listed in codes.txt over HTTP on 127.0.0.1 and signs each reply with the game's own Encryption.GenHashForAMPResponse, as AMPCodes checks it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Fentetix;
using Newtonsoft.Json;

public static class CodesService
{
	const string RedeemPath = "/api/redemptions/";

	/// <summary>Usage: CodesService [PORT [CODES_FILE]] (defaults 5087 and codes.txt next to the program).</summary>
	public static int Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 5087;
		string file = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "codes.txt");
		Start(port, file);
		Console.WriteLine("Codes service on http://127.0.0.1:" + port + " (start the game with AMP_API_URL=http://127.0.0.1:" + port + ")");
		Thread.Sleep(Timeout.Infinite);
		return 0;
	}

	/// <summary>Starts serving on a background thread; Stop() the listener to end it.</summary>
	public static HttpListener Start(int port, string codesFile)
	{
		var codes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		foreach (string line in File.ReadAllLines(codesFile))
		{
			string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 2 && !parts[0].StartsWith("#")) codes[parts[0]] = parts[1];
		}
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		var redeemed = new HashSet<string>();
		new Thread(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
				try { lock (redeemed) Answer(context, codes, redeemed); }
				catch (Exception e) { Console.WriteLine("request failed: " + e.Message); }
			}
		}) { IsBackground = true }.Start();
		return listener;
	}

	/// <summary>
	/// A redemption is signed over its full URL and the time header; the reply {"code","item"} is
	/// signed over its fields, that time, the player guid and the project. Failures answer with
	/// the error header the game turns into a message.
	/// </summary>
	static void Answer(HttpListenerContext context, Dictionary<string, string> codes, HashSet<string> redeemed)
	{
		HttpListenerRequest request = context.Request;
		HttpListenerResponse response = context.Response;
		string time = request.Headers[AmpApi.HEADER_TIME] ?? "";
		string player = request.QueryString[AmpApi.FORM_PLAYER] ?? "";
		string project = request.QueryString[AmpApi.FORM_PROJ] ?? "";
		string code = request.QueryString[AmpApi.AMP_CODE] ?? "";
		string url = "http://" + request.UserHostName + Uri.UnescapeDataString(request.RawUrl);
		string item;

		string error = null;
		if (request.Url.AbsolutePath != RedeemPath) error = "NOT_FOUND";
		else if (request.Headers[AmpApi.HEADER_AUTH] != Encryption.GenHashForAMPRequest(url, time)) error = "CODE_INVALID";
		else if (!codes.TryGetValue(code, out item)) error = "CODE_NOT_FOUND";
		else if (!redeemed.Add(player + "\n" + code.ToUpperInvariant())) error = "CODE_REDEEMED";
		else
		{
			var reply = new Dictionary<string, object> { { AmpApi.AMP_CODE, code }, { AmpApi.AMP_ITEM, item } };
			response.Headers[AmpApi.HEADER_AUTH] = Encryption.GenHashForAMPResponse(reply, time, player, project);
			Write(response, 200, JsonConvert.SerializeObject(reply));
			Console.WriteLine("redeemed " + code + " -> " + item + " for " + player);
			return;
		}
		response.Headers[AmpApi.HEADER_ERROR] = error;
		Write(response, error == "NOT_FOUND" ? 404 : error == "CODE_REDEEMED" ? 409 : 400, "{\"error\":\"" + error + "\"}");
		Console.WriteLine("refused " + code + ": " + error);
	}

	static void Write(HttpListenerResponse response, int status, string json)
	{
		byte[] body = Encoding.UTF8.GetBytes(json);
		response.StatusCode = status;
		response.ContentType = "application/json";
		response.ContentLength64 = body.Length;
		response.OutputStream.Write(body, 0, body.Length);
		response.Close();
	}
}
