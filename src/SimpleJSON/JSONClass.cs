/*
 * Represents a JSON object as a key-to-node dictionary. Reading a missing key returns a
 * JSONLazyCreator tied to this node and key instead of null. Integer indexes walk the dictionary's
 * enumeration order with ElementAt, so each indexed access is linear. The node can be written as
 * compact text, as indented text, or to binary, with the children recursing in the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SimpleJSON
{
	public class JSONClass : JSONNode, IEnumerable
	{
		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get
			{
				if (m_Dict.ContainsKey(aKey))
					return m_Dict[aKey];
				// Nothing is stored here; the key is still absent afterwards.
				return new JSONLazyCreator(this, aKey);
			}
			set
			{
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = value;
				else
					m_Dict.Add(aKey, value);
			}
		}

		public override JSONNode this[int aIndex]
		{
			get
			{
				// An index out of range reads as null, and the setter ignores it.
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return null;
				return m_Dict.ElementAt(aIndex).Value;
			}
			set
			{
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return;
				string key = m_Dict.ElementAt(aIndex).Key;
				m_Dict[key] = value;
			}
		}

		public override int Count
		{
			get { return m_Dict.Count; }
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			// Repeated keys overwrite. A null or empty key gets a fresh GUID key, so the item is
			// always added and never replaces another.
			if (!string.IsNullOrEmpty(aKey))
			{
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = aItem;
				else
					m_Dict.Add(aKey, aItem);
			}
			else
			{
				m_Dict.Add(Guid.NewGuid().ToString(), aItem);
			}
		}

		public override JSONNode Remove(string aKey)
		{
			if (!m_Dict.ContainsKey(aKey))
				return null;
			JSONNode removed = m_Dict[aKey];
			m_Dict.Remove(aKey);
			return removed;
		}

		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_Dict.Count)
				return null;
			KeyValuePair<string, JSONNode> entry = m_Dict.ElementAt(aIndex);
			m_Dict.Remove(entry.Key);
			return entry.Value;
		}

		public override JSONNode Remove(JSONNode aNode)
		{
			try
			{
				// First throws when nothing matches; the catch turns that into a null return.
				KeyValuePair<string, JSONNode> entry = m_Dict.Where(k => k.Value == aNode).First();
				m_Dict.Remove(entry.Key);
				return aNode;
			}
			catch
			{
				return null;
			}
		}

		public override IEnumerable<JSONNode> Children
		{
			get
			{
				foreach (KeyValuePair<string, JSONNode> entry in m_Dict)
					yield return entry.Value;
			}
		}

		/// <summary>
		/// Unlike Children, this yields whole key/value pairs.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			foreach (KeyValuePair<string, JSONNode> entry in m_Dict)
				yield return entry;
		}

		public override string ToString()
		{
			string result = "{";
			foreach (KeyValuePair<string, JSONNode> entry in m_Dict)
			{
				// result starts as "{" with length 1, so the comma goes only before the second and
				// later entries.
				if (result.Length > 2)
					result += ", ";
				result += "\"" + Escape(entry.Key) + "\":" + entry.Value.ToString();
			}
			result += "}";
			return result;
		}

		public override string ToString(string aPrefix)
		{
			string result = "{ ";
			foreach (KeyValuePair<string, JSONNode> entry in m_Dict)
			{
				// The start "{ " has length 2, so a threshold of 3 again skips the first comma.
				if (result.Length > 3)
					result += ", ";
				result += "\n" + aPrefix + "   ";
				result += "\"" + Escape(entry.Key) + "\" : " + entry.Value.ToString(aPrefix + "   ");
			}
			result += "\n" + aPrefix + "}";
			return result;
		}

		public override string ToJSON(int prefix)
		{
			// prefix 0 gives 2 spaces and nested level 1 gives 4; the closing brace uses the same
			// indent as the entries.
			string indent = new string(' ', (prefix + 1) * 2);
			string result = "{ ";
			foreach (KeyValuePair<string, JSONNode> entry in m_Dict)
			{
				if (result.Length > 3)
					result += ", ";
				result += "\n" + indent;
				result += string.Format("\"{0}\": {1}", Escape(entry.Key), entry.Value.ToJSON(prefix + 1));
			}
			result += "\n" + indent + "}";
			return result;
		}

		public override void Serialize(BinaryWriter aWriter)
		{
			// Tag byte 2, then the count, then each key followed by its child's own serialization;
			// a reader must use this order.
			aWriter.Write((byte)2);
			aWriter.Write(m_Dict.Count);
			foreach (string key in m_Dict.Keys)
			{
				aWriter.Write(key);
				m_Dict[key].Serialize(aWriter);
			}
		}
	}

	public static class JSON
	{
		/// <summary>
		/// Forwards to JSONNode.Parse.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}
}
