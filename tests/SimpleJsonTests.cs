/*
 * Checks the SimpleJSON node tree. The tests cover parsing and the inputs it rejects, lookups that
 * return lazy placeholder nodes for missing entries, editing through indexers, Add and Remove,
 * compact and indented printing that parses back to the same tree, and the binary Serialize
 * format. Each test parses its own tree, so edits in one test cannot affect another. Expected
 * strings spell out the library's exact spacing, such as the blanks inside array brackets.
 */
using System;
using System.IO;
using SimpleJSON;
using Xunit;

public class SimpleJsonTests
{
    /// <summary>
    /// Shared input whose name value holds escaped quotes; its three members keep their order, so
    /// index 0 reads the name.
    /// </summary>
    const string Text = "{\"name\": \"Ann \\\"A\\\"\", \"score\": 42, \"tags\": [\"a\", \"b\"]}";

    [Fact]
    public void ParsesObjectsArraysEscapesNumbersAndLiterals()
    {
        JSONNode root = JSON.Parse(" {\"s\": \"q\\\"\\\\\\/\\n\\t\\u0041\", \"n\": [-1.5e3, 0, true, false, null], \"o\": {}, \"\": []} ");
        Assert.IsType<JSONClass>(root);
        Assert.Equal("\"q\\\"\\\\/\\n\\tA\"", root["s"].ToString());
        // Numbers and literals print exactly as written, with -1.5e3 kept in that form.
        Assert.Equal("[ -1.5e3, 0, true, false, null ]", root["n"].ToString());
        Assert.Equal(0, root["o"].Count);
        Assert.IsType<JSONArray>(root[""]);
        // Each input breaks a different rule (empty text, = instead of :, a mismatched bracket, a
        // trailing comma, an unclosed string, a leading zero, a partial literal, trailing text and
        // an unknown escape), and each must throw FormatException.
        foreach (string bad in new[] { "", "{\"a\"=1}", "[1}", "[1,]", "\"open", "01", "tru", "{} x", "\"\\q\"" })
            Assert.Throws<FormatException>(() => JSON.Parse(bad));
    }

    [Fact]
    public void ReadsByKeyAndIndexAndMissingOnesAreLazyCreators()
    {
        JSONNode root = JSON.Parse(Text);
        Assert.Equal("\"b\"", root["tags"][1].ToString());
        Assert.Equal("42", root["score"].ToString());
        Assert.Equal("\"Ann \\\"A\\\"\"", root[0].ToString());
        // Missing keys, out-of-range or negative indexes, a key on a number and chains under a
        // missing node all yield a JSONLazyCreator, which compares equal to null.
        foreach (JSONNode missing in new[] { root["missing"], root["tags"][5], root["tags"][-1], root["score"]["x"], root["missing"]["deeper"][0] })
        {
            Assert.IsType<JSONLazyCreator>(missing);
            Assert.True(missing == null);
        }
        // Reading missing entries must not add them, so the root still has three members.
        Assert.Equal(3, root.Count);
    }

    [Fact]
    public void BuildsAddsSetsAndRemoves()
    {
        JSONNode root = JSON.Parse(Text);
        // Assigning through the lazy node for a missing key creates the stats object and attaches
        // it to the root.
        root["stats"]["wins"] = new JSONData("3");
        // A null key on an array appends the value.
        root["tags"].Add(null, new JSONData("c"));
        root.Remove("score");
        // The removed score is gone, and new members are printed after the old ones in the order
        // they were added.
        Assert.Equal("{\"name\":\"Ann \\\"A\\\"\", \"tags\":[ \"a\", \"b\", \"c\" ], \"stats\":{\"wins\":\"3\"}}", root.ToString());
        // Index 0 on a missing key creates an array holding x.
        root["list"][0] = new JSONData("x");
        root["name"] = new JSONData(null);
        root["tags"][0] = new JSONData("z");
        JSONNode b = root["tags"][1];
        // Removing by node returns that same node, removing by index returns the removed item, and
        // removing an absent key returns null.
        Assert.Same(b, root["tags"].Remove(b));
        Assert.Equal("\"c\"", root["tags"].Remove(1).ToString());
        Assert.Null(root.Remove("absent"));
        // Four members remain (name, tags, stats and list), and JSONData built from null prints as
        // null.
        Assert.Equal("null [ \"z\" ] [ \"x\" ] 4", root["name"] + " " + root["tags"] + " " + root["list"] + " " + root.Count);
    }

    [Fact]
    public void PrintsCompactAndIndentedSoThatParsingThePrintGivesTheSameTree()
    {
        JSONNode root = JSON.Parse("{\"k\\\"ey\": [1, {\"a\": [true, null, \"x\\ty\"]}, []], \"e\": {}}");
        string compact = root.ToString();
        // Compact output still puts a blank after each comma and inside array brackets, with two
        // blanks in an empty array, but none inside objects.
        Assert.Equal("{\"k\\\"ey\":[ 1, {\"a\":[ true, null, \"x\\ty\" ]}, [  ] ], \"e\":{}}", compact);
        string indented = root.ToJSON(0);
        // In indented output the nested object starts on its own line after four blanks.
        Assert.Contains("\n    {", indented);
        Assert.Equal("\\\\\\\"\\n\\r\\t\\b\\f\\u0001", JSONNode.Escape("\\\"\n\r\t\b\f\u0001"));
        // Every printed form, including ToString with an empty argument, must parse back to the
        // same compact text.
        foreach (string print in new[] { compact, indented, root.ToString("") })
            Assert.Equal(compact, JSON.Parse(print).ToString());
    }

    [Fact]
    public void SerializesToBinaryWithTagsCountsKeysAndValues()
    {
        var stream = new MemoryStream();
        JSON.Parse("{\"a\": [\"x\", 7], \"b\": {}}").Serialize(new BinaryWriter(stream));
        // A lazy creator with no parent is serialised as a Value holding the text null.
        new JSONLazyCreator(null).Serialize(new BinaryWriter(stream));
        stream.Position = 0;
        var read = new BinaryReader(stream);
        // An object is written as the Class tag, a 32-bit member count, and then each key as a
        // length-prefixed string followed by its value; an array is its tag, its count and its
        // items; the number 7 is written as the Value string "7".
        Assert.Equal((byte)JSONBinaryTag.Class, read.ReadByte());
        Assert.Equal(2, read.ReadInt32());
        Assert.Equal("a", read.ReadString());
        Assert.Equal((byte)JSONBinaryTag.Array, read.ReadByte());
        Assert.Equal(2, read.ReadInt32());
        foreach (string value in new[] { "x", "7" })
        {
            Assert.Equal((byte)JSONBinaryTag.Value, read.ReadByte());
            Assert.Equal(value, read.ReadString());
        }
        Assert.Equal("b", read.ReadString());
        Assert.Equal((byte)JSONBinaryTag.Class, read.ReadByte());
        Assert.Equal(0, read.ReadInt32());
        Assert.Equal((byte)JSONBinaryTag.Value, read.ReadByte());
        Assert.Equal("null", read.ReadString());
        // The stream must end exactly after the two trees, so nothing else was written.
        Assert.Equal(stream.Length, stream.Position);
    }
}
