/*
 * A compressed prefix tree that maps string keys to values and returns every value stored under a
 * prefix. Edges are Substring offsets into the inserted strings, so keys are not copied. Each Node
 * indexes its children by the first character of their edge. Insert splits an edge at the point
 * where a new key diverges. Find can stop partway inside an edge and then enumerates the whole
 * subtree below it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRITEVEX.Shared.Utils
{
    public class PrefixTree<T> {
	    struct Substring {
		    public readonly int Start, Length;
		    public readonly string String;

		    public Substring(string str) : this(str, 0, str.Length) { }

		    public Substring(string str, int start, int len) {
			    this.String = str;
			    this.Start = start;
			    this.Length = len;
		    }

		    /// <summary>
		    /// Returns the length of the shared prefix, from 0 up to the shorter length. For
		    /// example, "tea" against "test" gives 2.
		    /// </summary>
		    public int StartsWith(Substring otherStr) {
			    int shortest = Math.Min(this.Length, otherStr.Length);

			    for (int i = 0; i < shortest; i++) {
				    if (otherStr.String[i + otherStr.Start] != this.String[i + this.Start])
					    return i;
			    }

			    return shortest;
		    }

		    public override string ToString() {
			    return this.String.Substring(this.Start, this.Length);
		    }
	    }

	    class Node {
		    /// <summary>
		    /// This field is not readonly because a split shortens the edge in place.
		    /// </summary>
		    private Substring _key;
		    private readonly Dictionary<char, Node> _children;

		    private T _data;
		    private bool _hasData;

		    public Node() : this(new Substring(), default(T)) { }

		    private Node(Substring key, T data = default(T)) {
			    this._key = key;
			    this._data = data;
			    this._children = new Dictionary<char, Node>();
		    }

		    internal static void Add(Node node, Substring key, T data) {
			    // An empty remaining key means the key ends at this node. Inserting the same key
			    // again overwrites its value.
			    if (key.Length == 0) {
				    node._data = data;
				    node._hasData = true;
				    return;
			    }

			    Node child;
			    bool childExists = node._children.TryGetValue(key.String[key.Start], out child);

			    if (childExists) {
				    int startsWith = child._key.StartsWith(key);

				    // Example: under the edge "team", inserting "tea" shares 3 of 4 characters.
				    // The edge splits into "tea" with child "m", and the value lands on the split
				    // node. Inserting "test" then splits "tea" into "te", with children "a" and
				    // "st".
				    if (startsWith == child._key.Length) {
					    Node.Add(child, new Substring(key.String, key.Start + startsWith, key.Length - startsWith), data);
				    }
				    else if (startsWith > 0) {
					    Node splitNode = new Node(new Substring(child._key.String, child._key.Start, startsWith));

					    child._key = new Substring(child._key.String, child._key.Start + startsWith, child._key.Length - startsWith);
					    splitNode._children.Add(child._key.String[child._key.Start], child);
					    // This replaces the old child under the same first character; the old
					    // child now hangs below the split node.
					    node._children[splitNode._key.String[splitNode._key.Start]] = splitNode;

					    Node.Add(splitNode, new Substring(key.String, key.Start + startsWith, key.Length - startsWith), data);
				    }
			    }
			    else {
				    Node newChild = new Node(key, data);
				    newChild._hasData = true;
				    node._children.Add(key.String[key.Start], newChild);
			    }
		    }

		    internal static bool Find(Node node, Substring key, out Node result) {
			    if (key.Length == 0) {
				    result = node;
				    return true;
			    }

			    Node child;
			    bool childExists = node._children.TryGetValue(key.String[key.Start], out child);

			    if (childExists) {
				    int startsWith = child._key.StartsWith(key);

				    if (startsWith == child._key.Length)
					    return Find(child, new Substring(key.String, key.Start + startsWith, key.Length - startsWith), out result);
				    else if (startsWith > 0 && key.Length - startsWith == 0) {
					    // The key ended inside this edge, as when "te" is looked up against the
					    // edge "team", so every key below the edge starts with it. A mismatch
					    // inside the edge, such as "tex", returns false instead.
					    result = child;
					    return true;
				    }
			    }

			    result = null;
			    return false;
		    }

		    internal static IEnumerable<T> GetData(Node node) {
			    // Only nodes that were given a value return it; split nodes and the root hold none.
			    // Null values are never returned.
			    if (node._hasData && node._data != null)
				    yield return node._data;

			    foreach (var child in node._children) {
				    foreach (var data in GetData(child.Value)) {
					    yield return data;
				    }
			    }
		    }

		    /// <summary>
		    /// Counts nodes rather than stored values. The root and split nodes are included, so an
		    /// empty tree gives 1.
		    /// </summary>
		    internal static void Count(Node node, ref int count) {
			    count++;

			    foreach (var child in node._children) {
				    Count(child.Value, ref count);
			    }
		    }

		    public override string ToString() {
			    return _key.ToString();
		    }
	    }

	    private readonly Node _root;


	    public PrefixTree() {
		    _root = new Node();
	    }

	    public void Insert(string key, T data) {
		    Node.Add(_root, new Substring(key), data);
	    }

	    public int Count() {
		    int count = 0;

		    Node.Count(_root, ref count);

		    return count;
	    }

	    /// <summary>
	    /// Returns null, not an empty sequence, when no key has the given prefix. The values are
	    /// produced lazily as the result is enumerated.
	    /// </summary>
	    public IEnumerable<T> Find(string key) {
		    Node result;
		    bool exists = Node.Find(this._root, new Substring(key), out result);

		    if (exists) {
			    return Node.GetData(result);
		    }

		    return null;
	    }
    }
}
