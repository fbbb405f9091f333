/*
 * Builds a key-to-type table once, by reflection over every concrete GameEventMessage subclass
 * that has a parameterless constructor. Each message is then deserialized with Json.NET into the
 * type its key selects. API messages skip the table: those with Key or error become Error, and the
 * rest become a plain GameMessage.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CALTAVIA.Network.Messages
{
	/// <summary>
	/// Turns a server message into the message class of its Type and Key (map events also by their
	/// MapEventType); an unknown key gives null.
	/// </summary>
	public static class GameMessageFactory {

		private static Dictionary<string, Type> types;

		public static GameMessage Parse(string json) {
			JObject data = JObject.Parse(json);
			if ((string)data["Type"] == "API") {
				if (data["Key"] != null || data["error"] != null)
					return data.ToObject<Error>();
				return data.ToObject<GameMessage>();
			}
			string key = (string)data["Key"];
			// All map events share the Key "MapEvent", so the lookup key adds their MapEventType
			// after a slash.
			if (key == "MapEvent")
				key += "/" + (string)data["MapEventType"];
			Type type;
			if (key == null || !Types.TryGetValue(key, out type)) {
				DisableLogging.Logger.LogWarning("Unknown message " + key + ": " + json);
				return null;
			}
			return (GameMessage)data.ToObject(type);
		}

		private static Dictionary<string, Type> Types {
			get {
				if (types == null) {
					types = new Dictionary<string, Type>();
					foreach (Type type in typeof(GameEventMessage).Assembly.GetTypes()) {
						if (!type.IsSubclassOf(typeof(GameEventMessage)) || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
							continue;
						// The instance is created only to read its Key or MapEventType.
						var message = (GameEventMessage)Activator.CreateInstance(type);
						var mapEvent = message as MapEventMessage;
						string key = mapEvent != null ? "MapEvent/" + mapEvent.MapEventType : message.Key;
						// Keys ending in "unknown" are not registered, and for a duplicate key the
						// last type found wins.
						if (!key.EndsWith("unknown"))
							types[key] = type;
					}
				}
				return types;
			}
		}
	}
}
