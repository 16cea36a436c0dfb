/*
 * Represents a JSON array as a node that wraps a list of child nodes. It offers positional access
 * plus the string-key members of the base node type, which here only append. It can render itself
 * as compact text, prefixed text, indented JSON or a binary stream. An out-of-range read yields a
 * JSONLazyCreator bound to this array rather than throwing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace SimpleJSON
{
    public class JSONArray : JSONNode, IEnumerable
    {
        private List<JSONNode> m_List = new List<JSONNode>();
		
        public JSONArray ()
        {
        }
		
        public override JSONNode this [int aIndex] {
            get {
                if (aIndex < 0 || aIndex >= m_List.Count)
                    return new JSONLazyCreator (this);

                return m_List [aIndex];
            }
            set {
                // Writing out of range appends instead of failing. With Count 2, setting index 5
                // stores the value at index 2.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    m_List.Add (value);
                else
                    m_List [aIndex] = value;
            }
        }

        /// <summary>
        /// Keys have no meaning in an array, so a keyed write appends and a keyed read never finds
        /// an element.
        /// </summary>
        public override JSONNode this [string aKey] {
            get { return new JSONLazyCreator (this); }
            set { m_List.Add (value); }
        }

        public override int Count {
            get { return m_List.Count; }
        }

        /// <summary>
        /// The key is ignored and the item is appended.
        /// </summary>
        public override void Add (string aKey, JSONNode aItem)
        {
            m_List.Add (aItem);
        }

        public override JSONNode Remove (int aIndex)
        {
            // Returns null for an out-of-range index instead of throwing.
            if (aIndex < 0 || aIndex >= m_List.Count)
                return null;

            JSONNode tmp = m_List [aIndex];
            m_List.RemoveAt (aIndex);

            return tmp;
        }

        public override JSONNode Remove (JSONNode aNode)
        {
            // Returns the argument whether or not it was found in the list.
            m_List.Remove (aNode);
			
            return aNode;
        }

        public override IEnumerable<JSONNode> Children {
            get {
                // Iterates the live list lazily, so changing the array during enumeration makes
                // List throw.
                foreach (JSONNode N in m_List)
                    yield return N;
            }
        }

        public  IEnumerator GetEnumerator ()
        {
            foreach (JSONNode N in m_List)
                yield return N;
        }

        public override string ToString ()
        {
            string result = "[ ";

            foreach (JSONNode N in m_List) {
                // The opening "[ " is 2 characters long, so the first element gets no leading
                // comma.
                if (result.Length > 2)
                    result += ", ";

                result += N.ToString ();
            }
			
            result += " ]";
			
            return result;
        }

        public override string ToString (string aPrefix)
        {
            string result = "[ ";
            foreach (JSONNode N in m_List) {
                if (result.Length > 3)
                    result += ", ";
				
                // Each element goes on its own line, indented three spaces beyond aPrefix, and
                // nested nodes receive that deeper prefix.
                result += "\n" + aPrefix + "   ";
				
                result += N.ToString (aPrefix + "   ");
            }
            result += "\n" + aPrefix + "]";

            return result;
        }

        /// <summary>
        /// Converts the JSON object into a string
        /// </summary>
        /// <param name="prefix"></param> The level of depth of a figure within the JSON object
        public override string ToJSON (int prefix)
        {
            // The indent is (prefix + 1) × 2 spaces. At depth 0 that is 2 spaces, and the closing
            // bracket uses the same indent.
            string s = new string (' ', (prefix + 1) * 2);
            string result = "[ ";
            foreach (JSONNode N in m_List) {
                if (result.Length > 3)
                    result += ", ";
                
                result += "\n" + s;				
                result += N.ToJSON (prefix + 1);
            }
            result += "\n" + s + "]";		
            return result;
        }
		
        public override void Serialize (System.IO.BinaryWriter aWriter)
        {
            // Writes a type tag byte, then the element count as a 4-byte int, then each child
            // recursively in order.
            aWriter.Write ((byte)JSONBinaryTag.Array);
            aWriter.Write (m_List.Count);
            for (int i= 0; i < m_List.Count; i++) {
                m_List [i].Serialize (aWriter);
            }
        }
    }
	
}
