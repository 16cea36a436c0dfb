using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace SimpleJSON
{
	/// <summary>First byte written by each node's Serialize.</summary>
	public enum JSONBinaryTag
	{
		Array = 1,
		Class = 2,
		Value = 3
	}

	/// <summary>
	/// Base of every JSON node. A plain node has no children: reads give a lazy creator, and
	/// writes, Add and Remove do nothing.
	/// </summary>
	public abstract class JSONNode
	{
		// Characters Escape writes as a backslash and a letter, paired by position.
		private const string EscapedChars = "\\\"\n\r\t\b\f";
		private const string EscapeLetters = "\\\"nrtbf";
		private static readonly Regex s_Number =
			new Regex(@"^-?(0|[1-9][0-9]*)(\.[0-9]+)?([eE][+-]?[0-9]+)?$");

		public virtual JSONNode this[int aIndex]
		{
			get { return new JSONLazyCreator(this); }
			set { }
		}

		public virtual JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this, aKey); }
			set { }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		public virtual void Add(string aKey, JSONNode aItem)
		{
		}

		public virtual JSONNode Remove(string aKey)
		{
			return null;
		}

		public virtual JSONNode Remove(int aIndex)
		{
			return null;
		}

		public virtual JSONNode Remove(JSONNode aNode)
		{
			return null;
		}

		public virtual IEnumerable<JSONNode> Children
		{
			get { yield break; }
		}

		public abstract override string ToString();

		/// <summary>Indented text; nested lines start with aPrefix.</summary>
		public virtual string ToString(string aPrefix)
		{
			return ToString();
		}

		/// <summary>Indented text, two spaces per level of depth (prefix).</summary>
		public virtual string ToJSON(int prefix)
		{
			return ToString();
		}

		public abstract void Serialize(BinaryWriter aWriter);

		/// <summary>
		/// Null and every JSONLazyCreator count as equal to each other; other nodes compare by
		/// reference.
		/// </summary>
		public static bool operator ==(JSONNode a, JSONNode b)
		{
			bool aMissing = a is null || a is JSONLazyCreator;
			return ReferenceEquals(a, b) || aMissing && (b is null || b is JSONLazyCreator);
		}

		public static bool operator !=(JSONNode a, JSONNode b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			if (obj != null && !(obj is JSONNode))
				return false;
			return this == (JSONNode)obj;
		}

		public override int GetHashCode()
		{
			return this is JSONLazyCreator ? 0 : base.GetHashCode();
		}

		/// <summary>
		/// Escapes text for use between double quotes; Parse reads the result back unchanged.
		/// </summary>
		public static string Escape(string aText)
		{
			if (aText == null)
				return "";
			StringBuilder result = new StringBuilder(aText.Length + 8);
			foreach (char c in aText)
			{
				int k = EscapedChars.IndexOf(c);
				if (k >= 0)
					result.Append('\\').Append(EscapeLetters[k]);
				else if (c < ' ')
					result.Append("\\u").Append(((int)c).ToString("x4"));
				else
					result.Append(c);
			}
			return result.ToString();
		}

		/// <summary>
		/// Parses JSON text into JSONClass, JSONArray and JSONData nodes. Numbers, true, false
		/// and null become JSONData holding their text. Throws FormatException on bad input.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			if (aJSON == null)
				throw new ArgumentNullException("aJSON");
			int i = 0;
			JSONNode result = ParseValue(aJSON, ref i);
			SkipSpace(aJSON, ref i);
			if (i < aJSON.Length)
				throw Error(i, "unexpected text after the value");
			return result;
		}

		private static JSONNode ParseValue(string s, ref int i)
		{
			SkipSpace(s, ref i);
			if (i >= s.Length)
				throw Error(i, "unexpected end of text");
			char c = s[i];
			if (c == '"')
				return new JSONData(ParseString(s, ref i));
			if (c == '{' || c == '[')
			{
				JSONNode node = c == '{' ? new JSONClass() : (JSONNode)new JSONArray();
				char close = c == '{' ? '}' : ']';
				i++;
				SkipSpace(s, ref i);
				if (i < s.Length && s[i] == close)
				{
					i++;
					return node;
				}
				while (true)
				{
					if (c == '[')
						node.Add(null, ParseValue(s, ref i));
					else
					{
						SkipSpace(s, ref i);
						if (i >= s.Length || s[i] != '"')
							throw Error(i, "expected a quoted key");
						string key = ParseString(s, ref i);
						Expect(s, ref i, ':');
						// The indexer, unlike Add, keeps an empty key as a real key.
						node[key] = ParseValue(s, ref i);
					}
					SkipSpace(s, ref i);
					if (i < s.Length && s[i] == ',')
						i++;
					else
					{
						Expect(s, ref i, close);
						return node;
					}
				}
			}
			int start = i;
			while (i < s.Length && (char.IsAsciiLetterOrDigit(s[i]) || "+-.".IndexOf(s[i]) >= 0))
				i++;
			string token = s.Substring(start, i - start);
			if (token == "true" || token == "false" || token == "null" || s_Number.IsMatch(token))
				return new JSONData(token, true);
			throw Error(start, token.Length == 0 ? "unexpected character" : "bad value " + token);
		}

		private static void Expect(string s, ref int i, char aChar)
		{
			SkipSpace(s, ref i);
			if (i >= s.Length || s[i] != aChar)
				throw Error(i, "expected '" + aChar + "'");
			i++;
		}

		private static string ParseString(string s, ref int i)
		{
			StringBuilder result = new StringBuilder();
			for (i++; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '"')
				{
					i++;
					return result.ToString();
				}
				if (c != '\\')
				{
					result.Append(c);
					continue;
				}
				if (++i >= s.Length)
					break;
				int k = EscapeLetters.IndexOf(s[i]);
				int code;
				if (k >= 0)
					result.Append(EscapedChars[k]);
				else if (s[i] == '/')
					result.Append('/');
				else if (s[i] == 'u' && i + 4 < s.Length && int.TryParse(s.Substring(i + 1, 4),
					NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
				{
					result.Append((char)code);
					i += 4;
				}
				else
					throw Error(i, "bad escape '\\" + s[i] + "'");
			}
			throw Error(i, "unterminated string");
		}

		private static void SkipSpace(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i]))
				i++;
		}

		private static FormatException Error(int i, string aMessage)
		{
			return new FormatException("JSON parse error at " + i + ": " + aMessage);
		}
	}

	/// <summary>
	/// A leaf value. Text from a string prints quoted; a parsed number, true, false or null
	/// prints bare, so printing and parsing again gives the same node.
	/// </summary>
	public class JSONData : JSONNode
	{
		private string m_Data;
		private bool m_Bare;

		/// <summary>A string value. Null gives a JSON null.</summary>
		public JSONData(string aData)
			: this(aData ?? "null", aData == null)
		{
		}

		internal JSONData(string aData, bool aBare)
		{
			m_Data = aData;
			m_Bare = aBare;
		}

		public override string ToString()
		{
			return m_Bare ? m_Data : "\"" + Escape(m_Data) + "\"";
		}

		/// <summary>
		/// Writes the Value tag and the text; bare and quoted values are not told apart.
		/// </summary>
		public override void Serialize(BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Value);
			aWriter.Write(m_Data);
		}
	}

	/// <summary>
	/// Stands in for a missing key or index and equals null. The first write through it (an
	/// index, a key or Add) creates a JSONArray (int index, or Add with no key) or a JSONClass,
	/// adds it to the parent under the key (appends when there is none), and later calls go to
	/// that container.
	/// </summary>
	public class JSONLazyCreator : JSONNode
	{
		private JSONNode m_Node;
		private string m_Key;
		private JSONNode m_Made;

		/// <summary>With no key, the container made later is appended to aNode.</summary>
		public JSONLazyCreator(JSONNode aNode, string aKey = null)
		{
			m_Node = aNode;
			m_Key = aKey;
		}

		private JSONNode Make(bool aArray)
		{
			if (m_Made is null)
			{
				m_Made = aArray ? new JSONArray() : (JSONNode)new JSONClass();
				if (m_Key == null)
					m_Node.Add(null, m_Made);
				else
					m_Node[m_Key] = m_Made;
			}
			return m_Made;
		}

		public override JSONNode this[int aIndex]
		{
			get { return m_Made is null ? new JSONLazyCreator(this) : m_Made[aIndex]; }
			set { Make(true)[aIndex] = value; }
		}

		public override JSONNode this[string aKey]
		{
			get { return m_Made is null ? new JSONLazyCreator(this, aKey) : m_Made[aKey]; }
			set { Make(false)[aKey] = value; }
		}

		public override int Count
		{
			get { return m_Made is null ? 0 : m_Made.Count; }
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			Make(string.IsNullOrEmpty(aKey)).Add(aKey, aItem);
		}

		public override JSONNode Remove(string aKey)
		{
			return m_Made is null ? null : m_Made.Remove(aKey);
		}

		public override JSONNode Remove(int aIndex)
		{
			return m_Made is null ? null : m_Made.Remove(aIndex);
		}

		public override JSONNode Remove(JSONNode aNode)
		{
			return m_Made is null ? null : m_Made.Remove(aNode);
		}

		public override IEnumerable<JSONNode> Children
		{
			get { return m_Made is null ? base.Children : m_Made.Children; }
		}

		public override string ToString()
		{
			return m_Made is null ? "null" : m_Made.ToString();
		}

		public override string ToString(string aPrefix)
		{
			return m_Made is null ? "null" : m_Made.ToString(aPrefix);
		}

		public override string ToJSON(int prefix)
		{
			return m_Made is null ? "null" : m_Made.ToJSON(prefix);
		}

		/// <summary>Before anything is made, writes a Value node holding null.</summary>
		public override void Serialize(BinaryWriter aWriter)
		{
			if (m_Made is null)
				new JSONData(null).Serialize(aWriter);
			else
				m_Made.Serialize(aWriter);
		}
	}
}
