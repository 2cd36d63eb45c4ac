// Stand-in for the PlayerIO client SDK (the game's server, not rebuilt). Connect always succeeds for
// this machine; BigDB keeps its tables in memory for the run; the "TimeSync0" room sends
// "SyncUtcNow" with this machine's UTC time. Answers come through the callbacks, on the next frame
// for room messages. BigDB indexes are declared with BigDB.DefineIndex, as in the server's setup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PlayerIOClient
{
	public delegate void Callback<T>(T value);
	public delegate void Callback();
	public delegate void MessageReceivedEventHandler(object sender, Message e);
	public delegate void DisconnectEventHandler(object sender, string message);

	/// <summary>
	/// Holds only four codes, where the SDK's ErrorCode enum has many more.
	/// </summary>
	public enum ErrorCode { GeneralError, UnknownGame, UnknownRoomType, NoSuchObject }

	public class PlayerIOError : Exception
	{
		public ErrorCode ErrorCode { get; private set; }
		public PlayerIOError(ErrorCode code, string message) : base(message) { ErrorCode = code; }
		public override string ToString() { return ErrorCode + ": " + Message; }
	}

	public static class PlayerIO
	{
		internal static MonoBehaviour runner;
		public static void UnityInit(MonoBehaviour behaviour) { runner = behaviour; }

		/// <summary>
		/// Succeeds at once for any game id, user and auth, with no server contacted and
		/// errorCallback never called; the SDK connects over the network and reports failures
		/// through errorCallback.
		/// </summary>
		public static void Connect(string gameId, string connectionId, string userId, string auth, string partnerId, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
		{
			Debug.Log("PlayerIO stand-in: " + userId + " connects to " + gameId);
			successCallback(new Client(userId));
		}
	}

	public class Client
	{
		public string ConnectUserId { get; private set; }
		public Multiplayer Multiplayer { get; private set; }
		public BigDB BigDB { get; private set; }

		internal Client(string userId)
		{
			ConnectUserId = userId;
			Multiplayer = new Multiplayer();
			BigDB = new BigDB(userId);
		}
	}

	public class Message
	{
		readonly List<object> values = new List<object>();
		public string Type { get; private set; }
		public Message(string type, params object[] parameters) { Type = type; values.AddRange(parameters); }
		public int Count { get { return values.Count; } }
		public long GetLong(uint index) { return Convert.ToInt64(values[(int)index]); }
		public string GetString(uint index) { return Convert.ToString(values[(int)index]); }
	}

	public class Connection
	{
		public event MessageReceivedEventHandler OnMessage;
		public event DisconnectEventHandler OnDisconnect;
		public bool Connected { get; private set; } = true;

		internal void Deliver(Message m) { if (Connected && OnMessage != null) OnMessage(this, m); }

		public void Disconnect()
		{
			if (!Connected) return;
			Connected = false;
			if (OnDisconnect != null) OnDisconnect(this, "Disconnected");
		}
	}

	public class Multiplayer
	{
		public void CreateJoinRoom(string roomId, string roomType, bool visible, Dictionary<string, string> roomData, Dictionary<string, string> joinData, Callback<Connection> successCallback, Callback<PlayerIOError> errorCallback)
		{
			if (roomType != "TimeSync0")
			{
				errorCallback(new PlayerIOError(ErrorCode.UnknownRoomType, "unknown room type " + roomType));
				return;
			}
			Connection connection = new Connection();
			successCallback(connection);
			PlayerIO.runner.StartCoroutine(SendTime(connection));
		}

		static IEnumerator SendTime(Connection connection)
		{
			yield return null;
			connection.Deliver(new Message("SyncUtcNow", DateTime.UtcNow.ToBinary()));
		}
	}

	public class DatabaseObject
	{
		internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
		internal string table;
		public string Key { get; internal set; }
		public bool Contains(string property) { return values.ContainsKey(property); }
		public object this[string property] { get { object v; return values.TryGetValue(property, out v) ? v : null; } }
		public DatabaseObject Set(string property, string value) { values[property] = value; return this; }
		public DatabaseObject Set(string property, int value) { values[property] = value; return this; }
		public DatabaseObject Set(string property, uint value) { values[property] = value; return this; }
		public DatabaseObject Set(string property, DateTime value) { values[property] = value; return this; }
		public DatabaseObject Set(string property, DatabaseObject value) { values[property] = value; return this; }
		public string GetString(string property) { return (string)values[property]; }
		public int GetInt(string property) { return Convert.ToInt32(values[property]); }
		public uint GetUInt(string property) { return Convert.ToUInt32(values[property]); }
		public DateTime GetDateTime(string property) { return (DateTime)values[property]; }
		public DatabaseObject GetObject(string property) { return (DatabaseObject)values[property]; }
		public void Save() { if (table != null) BigDB.Store(table, this); }
		public void Save(Callback successCallback) { Save(); if (successCallback != null) successCallback(); }

		internal DatabaseObject Copy()
		{
			DatabaseObject o = new DatabaseObject { Key = Key, table = table };
			foreach (var kv in values) o.values[kv.Key] = kv.Value;
			return o;
		}
	}

	public class BigDB
	{
		static readonly Dictionary<string, Dictionary<string, DatabaseObject>> tables = new Dictionary<string, Dictionary<string, DatabaseObject>>();
		static readonly Dictionary<string, KeyValuePair<string, bool>[]> indexes = new Dictionary<string, KeyValuePair<string, bool>[]>();
		readonly string userId;

		internal BigDB(string userId) { this.userId = userId; }

		// The server's index setup, the same for every table: properties in order, each ascending or not.
		public static void DefineIndex(string index, params KeyValuePair<string, bool>[] properties) { indexes[index] = properties; }

		static Dictionary<string, DatabaseObject> Table(string table)
		{
			Dictionary<string, DatabaseObject> t;
			if (!tables.TryGetValue(table, out t))
				tables[table] = t = new Dictionary<string, DatabaseObject>();
			return t;
		}

		internal static void Store(string table, DatabaseObject o) { Table(table)[o.Key] = o.Copy(); }

		DatabaseObject Get(string table, string key, bool create)
		{
			DatabaseObject o;
			if (Table(table).TryGetValue(key, out o))
				return o.Copy();
			return create ? new DatabaseObject { Key = key, table = table } : null;
		}

		/// <summary>
		/// Each load calls successCallback before it returns and never calls errorCallback, whereas
		/// the SDK answers after a server round trip.
		/// </summary>
		public void LoadMyPlayerObject(Callback<DatabaseObject> successCallback, Callback<PlayerIOError> errorCallback) { successCallback(Get("PlayerObjects", userId, true)); }
		public void Load(string table, string key, Callback<DatabaseObject> successCallback, Callback<PlayerIOError> errorCallback) { successCallback(Get(table, key, false)); }
		public void LoadKeys(string table, string[] keys, Callback<DatabaseObject[]> successCallback, Callback<PlayerIOError> errorCallback) { successCallback(keys.Select(k => Get(table, k, false)).ToArray()); }
		public void LoadKeysOrCreate(string table, string[] keys, Callback<DatabaseObject[]> successCallback, Callback<PlayerIOError> errorCallback) { successCallback(keys.Select(k => Get(table, k, true)).ToArray()); }

		// Objects whose first index properties equal path, with the next one between start and stop
		// (null: open), in the index's order, at most limit of them.
		public void LoadRange(string table, string index, object[] path, object start, object stop, int limit, Callback<DatabaseObject[]> successCallback, Callback<PlayerIOError> errorCallback)
		{
			KeyValuePair<string, bool>[] props;
			if (!indexes.TryGetValue(index, out props))
			{
				errorCallback(new PlayerIOError(ErrorCode.GeneralError, "no index " + index + " on " + table));
				return;
			}
			int n = path == null ? 0 : path.Length;
			IEnumerable<DatabaseObject> rows = Table(table).Values.Where(o => props.All(p => o.Contains(p.Key)));
			for (int i = 0; i < n && i < props.Length; i++)
			{
				int k = i;
				rows = rows.Where(o => Compare(o[props[k].Key], path[k]) == 0);
			}
			if (n < props.Length)
			{
				KeyValuePair<string, bool> p = props[n];
				rows = rows.Where(o => p.Value
					? (start == null || Compare(o[p.Key], start) >= 0) && (stop == null || Compare(o[p.Key], stop) <= 0)
					: (start == null || Compare(o[p.Key], start) <= 0) && (stop == null || Compare(o[p.Key], stop) >= 0));
			}
			var sorted = rows.ToList();
			sorted.Sort((a, b) =>
			{
				foreach (KeyValuePair<string, bool> p in props)
				{
					int c = Compare(a[p.Key], b[p.Key]);
					if (c != 0) return p.Value ? c : -c;
				}
				return 0;
			});
			successCallback(sorted.Take(limit).Select(o => o.Copy()).ToArray());
		}

		static int Compare(object a, object b)
		{
			if (a is DateTime || b is DateTime)
				return ((DateTime)a).CompareTo((DateTime)b);
			if (a is string || b is string)
				return string.CompareOrdinal(Convert.ToString(a), Convert.ToString(b));
			return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
		}
	}
}
