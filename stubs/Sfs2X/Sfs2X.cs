// SmartFox client replacement: a small in-process SmartFox client (no socket) that talks to the game-server stand-in.
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Sfs2X
{
	public class SmartFox
	{
		private readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
		private readonly Queue<BaseEvent> events = new Queue<BaseEvent>();
		private GameServer.Server server;

		public SmartFox()
		{
		}

		/// <summary>
		/// The debug flag is ignored in this stub, while the SmartFox client's constructor uses it
		/// to turn on its debug logging.
		/// </summary>
		public SmartFox(bool debug)
		{
		}

		public bool IsConnected
		{
			get { return server != null; }
		}

		public string CurrentIp { get; private set; }

		// Succeeds only when a game-server stand-in listens at host:port; the answer comes as a CONNECTION event.
		public void Connect(string host, int port)
		{
			if (server != null)
			{
				return;
			}
			server = GameServer.Server.Find(host, port);
			Hashtable args = new Hashtable();
			args["success"] = server != null;
			if (server != null)
			{
				CurrentIp = host;
				server.Accept(this);
			}
			else
			{
				args["errorMessage"] = "No game server listens at " + host + ":" + port;
			}
			Dispatch(new SFSEvent(SFSEvent.CONNECTION, args));
		}

		public void Send(IRequest request)
		{
			if (server != null)
			{
				server.Receive(this, request);
			}
		}

		public void Disconnect()
		{
			if (server != null)
			{
				server.Drop(this);
				ConnectionLost("manual");
			}
		}

		internal void ConnectionLost(string reason)
		{
			server = null;
			Hashtable args = new Hashtable();
			args["reason"] = reason;
			Dispatch(new SFSEvent(SFSEvent.CONNECTION_LOST, args));
		}

		// Queued here; delivered by ProcessEvents on the caller's thread.
		internal void Dispatch(BaseEvent evt)
		{
			lock (events)
			{
				events.Enqueue(evt);
			}
		}

		public void ProcessEvents()
		{
			// One event at a time: a listener that throws leaves the later events queued for the next call.
			for (int n = events.Count; n > 0; n--)
			{
				BaseEvent evt;
				lock (events)
				{
					if (events.Count == 0)
					{
						break;
					}
					evt = events.Dequeue();
				}
				List<EventListenerDelegate> list;
				if (listeners.TryGetValue(evt.Type, out list))
				{
					foreach (EventListenerDelegate listener in list.ToArray())
					{
						listener(evt);
					}
				}
			}
		}

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			List<EventListenerDelegate> list;
			if (!listeners.TryGetValue(eventType, out list))
			{
				list = new List<EventListenerDelegate>();
				listeners[eventType] = list;
			}
			list.Add(listener);
		}

		public void RemoveAllEventListeners()
		{
			listeners.Clear();
		}
	}
}

namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent
	{
		public BaseEvent(string type, Hashtable args)
		{
			Type = type;
			Params = args ?? new Hashtable();
		}

		public string Type { get; private set; }

		// A key that was not given reads as null.
		public Hashtable Params { get; private set; }
	}

	public class SFSEvent : BaseEvent
	{
		public const string CONNECTION = "connection";
		public const string CONNECTION_LOST = "connectionLost";
		public const string LOGIN = "login";
		public const string LOGIN_ERROR = "loginError";
		public const string EXTENSION_RESPONSE = "extensionResponse";

		public SFSEvent(string type, Hashtable args) : base(type, args)
		{
		}
	}
}

namespace Sfs2X.Requests
{
	public interface IRequest
	{
	}

	public class LoginRequest : IRequest
	{
		public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters)
		{
			UserName = userName;
			Password = password;
			ZoneName = zoneName;
			Params = parameters;
		}

		public string UserName { get; private set; }
		public string Password { get; private set; }
		public string ZoneName { get; private set; }
		public ISFSObject Params { get; private set; }
	}

	public class ExtensionRequest : IRequest
	{
		public ExtensionRequest(string extCmd, ISFSObject parameters)
		{
			Command = extCmd;
			Params = parameters ?? new SFSObject();
		}

		public string Command { get; private set; }
		public ISFSObject Params { get; private set; }
	}

	public class LogoutRequest : IRequest
	{
	}

	public class LeaveRoomRequest : IRequest
	{
	}
}

// Namespaces the game's files name in `using`; nothing of them is used.
namespace Sfs2X.Entities { internal class UnusedNamespace { } }
namespace Sfs2X.Entities.Variables { internal class UnusedNamespace { } }
namespace Sfs2X.Util { internal class UnusedNamespace { } }
namespace Sfs2X.Logging { internal class UnusedNamespace { } }
namespace Sfs2X.Protocol { internal class UnusedNamespace { } }
