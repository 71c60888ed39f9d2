// Game-server stand-in: listens in-process for the SmartFox replacement and answers each request from reply data its caller gives; the only rules it keeps are the accounts' (registration, the trial account, the password check).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace GameServer
{
	public class Account
	{
		public int Id;
		public string Password;
		public bool HasCharacter;
	}

	public class ReceivedRequest
	{
		// The extension command, or the request's class name ("LoginRequest", "LogoutRequest", "LeaveRoomRequest").
		public string Command;
		public ISFSObject Params;
		public IRequest Request;
	}

	public class Server
	{
		private static readonly Dictionary<string, Server> listening = new Dictionary<string, Server>();
		private readonly List<SmartFox> clients = new List<SmartFox>();

		public string Host { get; private set; }
		public int Port { get; private set; }

		// Command name -> reply data. "serverlist" answers the pre-login, "login" is the LOGIN data of an account with a character.
		public Dictionary<string, ISFSObject> Replies = new Dictionary<string, ISFSObject>();
		public Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
		public List<ReceivedRequest> Requests = new List<ReceivedRequest>();
		// Keys of the client's own that are copied from a request into its reply (the request index).
		public List<string> TagKeys = new List<string> { "eventindex" };

		// The preset user names the client logs in with for the pre-login and for registration (the game's Config.requestDataName, Config.registerPresetName).
		private const string PreLoginName = "requestdata";
		private const string RegisterName = "register";

		public static Server Find(string host, int port)
		{
			Server server;
			return listening.TryGetValue(host + ":" + port, out server) ? server : null;
		}

		public void Listen(string host, int port)
		{
			Stop();
			Host = host;
			Port = port;
			listening[host + ":" + port] = this;
		}

		public void Stop()
		{
			Server current;
			if (Host != null && listening.TryGetValue(Host + ":" + Port, out current) && current == this)
			{
				listening.Remove(Host + ":" + Port);
			}
			foreach (SmartFox client in clients.ToArray())
			{
				client.ConnectionLost("unknown");
			}
			clients.Clear();
		}

		public Account AddAccount(string name, string password, bool hasCharacter)
		{
			Account account = new Account { Id = NextId(), Password = password, HasCharacter = hasCharacter };
			Accounts[name] = account;
			return account;
		}

		private int NextId()
		{
			int id = 1;
			foreach (Account a in Accounts.Values)
			{
				id = Math.Max(id, a.Id + 1);
			}
			return id;
		}

		// One file per command, file name = command. accounts.json is the account list: { "name": { "password": "...", "character": true } }.
		public void LoadReplies(string folder)
		{
			string[] files = Directory.GetFiles(folder, "*.json");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				string name = Path.GetFileNameWithoutExtension(file);
				ISFSObject data = FromJson(File.ReadAllText(file));
				if (name == "accounts")
				{
					foreach (string account in data.GetKeys())
					{
						ISFSObject a = data.GetSFSObject(account);
						AddAccount(account, a.GetUtfString("password"), a.GetBool("character"));
					}
				}
				else
				{
					Replies[name] = data;
				}
			}
		}

		// JSON -> SFSObject: integers -> Int (Long when beyond int), decimals -> Double, strings -> UtfString, true/false -> Bool, null -> null, objects -> SFSObject, arrays -> SFSArray.
		public static ISFSObject FromJson(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return (ISFSObject)FromJson(doc.RootElement);
			}
		}

		private static object FromJson(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					SFSObject obj = new SFSObject();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						obj.PutClass(p.Name, FromJson(p.Value));
					}
					return obj;
				case JsonValueKind.Array:
					SFSArray arr = new SFSArray();
					foreach (JsonElement item in e.EnumerateArray())
					{
						arr.Add(FromJson(item));
					}
					return arr;
				case JsonValueKind.Number:
					int i;
					long l;
					if (e.TryGetInt32(out i))
					{
						return i;
					}
					if (e.TryGetInt64(out l))
					{
						return l;
					}
					return e.GetDouble();
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		internal void Accept(SmartFox client)
		{
			clients.Add(client);
		}

		internal void Drop(SmartFox client)
		{
			clients.Remove(client);
		}

		internal void Receive(SmartFox client, IRequest request)
		{
			ExtensionRequest extension = request as ExtensionRequest;
			LoginRequest login = request as LoginRequest;
			Requests.Add(new ReceivedRequest
			{
				Command = extension != null ? extension.Command : request.GetType().Name,
				Params = extension != null ? extension.Params : login != null ? login.Params : null,
				Request = request
			});
			if (extension != null)
			{
				ISFSObject reply = Reply(extension.Command);
				foreach (string key in TagKeys)
				{
					if (extension.Params.ContainsKey(key))
					{
						reply.PutClass(key, extension.Params.GetClass(key));
					}
				}
				Hashtable args = new Hashtable();
				args["cmd"] = extension.Command;
				args["params"] = reply;
				client.Dispatch(new SFSEvent(SFSEvent.EXTENSION_RESPONSE, args));
			}
			else if (login != null)
			{
				Login(client, login);
			}
		}

		// A copy of the reply data for a command, or the error reply (sync_error 1) when none is given.
		private ISFSObject Reply(string command)
		{
			ISFSObject data;
			if (command != null && Replies.TryGetValue(command, out data) && data != null)
			{
				return (ISFSObject)Copy(data);
			}
			SFSObject error = new SFSObject();
			error.PutInt("sync_error", 1);
			return error;
		}

		private static object Copy(object value)
		{
			if (value is ISFSObject obj)
			{
				SFSObject copy = new SFSObject();
				foreach (string key in obj.GetKeys())
				{
					copy.PutClass(key, Copy(obj.GetClass(key)));
				}
				return copy;
			}
			if (value is ISFSArray arr)
			{
				SFSArray copy = new SFSArray();
				for (int i = 0; i < arr.Size(); i++)
				{
					copy.Add(Copy(arr.GetElementAt(i)));
				}
				return copy;
			}
			return value is Array a ? a.Clone() : value;
		}

		// The login protocol of NetOnLogin.OnLoginError: answers come as LOGIN_ERROR messages "code^field^…;part;…", a known account as LOGIN.
		private void Login(SmartFox client, LoginRequest login)
		{
			string name = login.UserName ?? string.Empty;
			ISFSObject par = login.Params ?? new SFSObject();
			if (name == PreLoginName)
			{
				LoginError(client, ServerListMessage());
			}
			else if (name == RegisterName)
			{
				string userName = par.GetUtfString("user_name");
				string password = par.GetUtfString("user_pwd");
				if (string.IsNullOrEmpty(userName))
				{
					// A trial account: a new account whose name and password the server picks (user_id > 0 tells the client).
					string trialName = "guest" + NextId();
					Account trial = AddAccount(trialName, trialName, false);
					LoginError(client, "-1^0^" + trial.Id + "^" + trialName + "^" + trial.Password);
				}
				else if (string.IsNullOrEmpty(password))
				{
					LoginError(client, "-1^3^0");
				}
				else if (Accounts.ContainsKey(userName))
				{
					// The name is taken.
					LoginError(client, "-1^2^0");
				}
				else
				{
					AddAccount(userName, password, false);
					LoginError(client, "-1^0^0^" + userName + "^" + password);
				}
			}
			else
			{
				Account account;
				if (!Accounts.TryGetValue(name, out account) || !PasswordMatches(account.Password, login.Password))
				{
					// Wrong name or password: the client reads code 11 as sync_error 1.
					LoginError(client, "11");
					return;
				}
				ISFSObject data;
				if (account.HasCharacter)
				{
					data = Reply("login");
				}
				else
				{
					// No character yet: sync_error 2 makes the client create one.
					data = new SFSObject();
					data.PutInt("sync_error", 2);
				}
				Hashtable args = new Hashtable();
				args["data"] = data;
				args["zone"] = login.ZoneName;
				client.Dispatch(new SFSEvent(SFSEvent.LOGIN, args));
			}
		}

		// The stored password, or its MD5 in hex (the client may send either).
		private static bool PasswordMatches(string stored, string sent)
		{
			if (stored == null || sent == null)
			{
				return false;
			}
			if (stored == sent)
			{
				return true;
			}
			string md5 = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(stored)));
			return string.Equals(md5, sent, StringComparison.OrdinalIgnoreCase);
		}

		// Code 3: "3;servers;bags;url;language[;down[;server_version[;upgrade_message[;upgrade_url]]]]" from the "serverlist" reply data.
		private string ServerListMessage()
		{
			ISFSObject data;
			if (!Replies.TryGetValue("serverlist", out data) || data == null)
			{
				return "0^no serverlist reply data";
			}
			List<string> parts = new List<string> { "3", Text(data, "servers"), Text(data, "bags"), Text(data, "url"), Text(data, "language") };
			foreach (string key in new[] { "down", "server_version", "upgrade_message", "upgrade_url" })
			{
				if (!data.ContainsKey(key))
				{
					break;
				}
				parts.Add(Text(data, key));
			}
			return string.Join(";", parts);
		}

		// A string as given; an array of objects as CSV lines (header of the first object's keys, then one line per object, joined by "\n").
		private static string Text(ISFSObject data, string key)
		{
			ISFSArray rows = data.GetClass(key) as ISFSArray;
			if (rows == null)
			{
				return data.GetUtfString(key) ?? string.Empty;
			}
			List<string> lines = new List<string>();
			string[] head = rows.Size() > 0 ? rows.GetSFSObject(0).GetKeys() : new string[0];
			lines.Add(string.Join(",", head));
			for (int i = 0; i < rows.Size(); i++)
			{
				ISFSObject row = rows.GetSFSObject(i);
				List<string> values = new List<string>();
				foreach (string column in head)
				{
					values.Add(row.GetUtfString(column) ?? string.Empty);
				}
				lines.Add(string.Join(",", values));
			}
			return string.Join("\n", lines);
		}

		private static void LoginError(SmartFox client, string message)
		{
			Hashtable args = new Hashtable();
			args["errorMessage"] = message;
			args["errorCode"] = (short)0;
			client.Dispatch(new SFSEvent(SFSEvent.LOGIN_ERROR, args));
		}
	}
}
