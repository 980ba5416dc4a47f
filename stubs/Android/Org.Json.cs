// Stand-in for the Xamarin.Android host (Mono.Android): org.json. JSONObject and JSONArray are views
// over a JSON tree parsed by Newtonsoft.Json, read and written with org.json's rules.
using System;
using System.Globalization;
using System.IO;
using Android.Runtime;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Org.Json
{
	[Register ("org/json/JSONException", DoNotGenerateAcw = true)]
	public class JSONException : Java.Lang.Exception
	{
		public JSONException (string s) : base (s)
		{
		}
	}

	static class JsonTree
	{
		/// <summary>
		/// Parses text as written, keeping date-like strings as strings.
		/// </summary>
		public static JToken Parse (string json)
		{
			try {
				using (var reader = new JsonTextReader (new StringReader (json)) { DateParseHandling = DateParseHandling.None }) {
					var token = JToken.ReadFrom (reader);
					if (reader.Read ())
						throw new JSONException ("Unexpected content after the value in " + json);
					return token;
				}
			} catch (JsonException e) {
				throw new JSONException (e.Message);
			}
		}

		public static Java.Lang.Object Wrap (JToken token)
		{
			switch (token.Type) {
			case JTokenType.Object:
				return new JSONObject ((JObject) token);
			case JTokenType.Array:
				return new JSONArray ((JArray) token);
			case JTokenType.Integer:
				var value = (long) token;
				return value >= int.MinValue && value <= int.MaxValue ? (Java.Lang.Object) new Java.Lang.Integer ((int) value) : new Java.Lang.Long (value);
			case JTokenType.Float:
				return new Java.Lang.Double ((double) token);
			case JTokenType.Boolean:
				return new Java.Lang.Boolean ((bool) token);
			case JTokenType.Null:
				return null;
			default:
				return (string) token;
			}
		}

		public static JToken Unwrap (Java.Lang.Object value)
		{
			var json = value as JSONObject;
			if (json != null)
				return json.Tree;
			var array = value as JSONArray;
			if (array != null)
				return array.Tree;
			var integer = value as Java.Lang.Integer;
			if (integer != null)
				return integer.IntValue ();
			var number = value as Java.Lang.Long;
			if (number != null)
				return number.LongValue ();
			var boolean = value as Java.Lang.Boolean;
			if (boolean != null)
				return boolean.BooleanValue ();
			var real = value as Java.Lang.Double;
			if (real != null)
				return double.Parse (real.ToString (), CultureInfo.InvariantCulture);
			return value.ToString ();
		}

		/// <summary>
		/// A value as org.json reads it as text: strings as they are, other values in JSON.
		/// </summary>
		public static string AsString (JToken token)
		{
			return token.Type == JTokenType.String ? (string) token : token.ToString (Formatting.None);
		}
	}

	[Register ("org/json/JSONObject", DoNotGenerateAcw = true)]
	public class JSONObject : Java.Lang.Object
	{
		readonly JObject _tree;

		public JSONObject ()
			: this (new JObject ())
		{
		}

		public JSONObject (string json)
		{
			_tree = JsonTree.Parse (json) as JObject;
			if (_tree == null)
				throw new JSONException ("Value " + json + " cannot be converted to JSONObject");
		}

		internal JSONObject (JObject tree)
		{
			_tree = tree;
		}

		internal JObject Tree {
			get { return _tree; }
		}

		JToken Value (string name)
		{
			JToken token;
			if (!_tree.TryGetValue (name, out token) || token.Type == JTokenType.Null)
				return null;
			return token;
		}

		JToken Require (string name)
		{
			var token = Value (name);
			if (token == null)
				throw new JSONException ("No value for " + name);
			return token;
		}

		public virtual bool Has (string name)
		{
			return _tree.ContainsKey (name);
		}

		/// <summary>
		/// A null value removes the name, as in org.json.
		/// </summary>
		public virtual JSONObject Put (string name, Java.Lang.Object value)
		{
			if (name == null)
				throw new JSONException ("Names must be non-null");
			if (value == null)
				_tree.Remove (name);
			else
				_tree [name] = JsonTree.Unwrap (value);
			return this;
		}

		public virtual JSONObject Put (string name, int value)
		{
			return Put (name, new Java.Lang.Integer (value));
		}

		public virtual string GetString (string name)
		{
			return JsonTree.AsString (Require (name));
		}

		public virtual string OptString (string name)
		{
			return OptString (name, string.Empty);
		}

		public virtual string OptString (string name, string fallback)
		{
			var token = Value (name);
			return token == null ? fallback : JsonTree.AsString (token);
		}

		public virtual int GetInt (string name)
		{
			var token = Require (name);
			double number;
			if (token.Type == JTokenType.Integer || token.Type == JTokenType.Float)
				return (int) (double) token;
			if (token.Type == JTokenType.String && double.TryParse ((string) token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return (int) number;
			throw new JSONException ("Value " + token + " at " + name + " cannot be converted to int");
		}

		public virtual bool OptBoolean (string name, bool defaultValue)
		{
			var token = Value (name);
			if (token == null)
				return defaultValue;
			if (token.Type == JTokenType.Boolean)
				return (bool) token;
			var text = token.Type == JTokenType.String ? (string) token : null;
			if (string.Equals (text, "true", StringComparison.OrdinalIgnoreCase))
				return true;
			if (string.Equals (text, "false", StringComparison.OrdinalIgnoreCase))
				return false;
			return defaultValue;
		}

		public virtual JSONObject GetJSONObject (string name)
		{
			var json = Require (name) as JObject;
			if (json == null)
				throw new JSONException ("Value at " + name + " is not a JSONObject");
			return new JSONObject (json);
		}

		public virtual JSONObject OptJSONObject (string name)
		{
			var json = Value (name) as JObject;
			return json == null ? null : new JSONObject (json);
		}

		public virtual JSONArray GetJSONArray (string name)
		{
			var array = Require (name) as JArray;
			if (array == null)
				throw new JSONException ("Value at " + name + " is not a JSONArray");
			return new JSONArray (array);
		}

		public virtual JSONArray OptJSONArray (string name)
		{
			var array = Value (name) as JArray;
			return array == null ? null : new JSONArray (array);
		}

		public override string ToString ()
		{
			return _tree.ToString (Formatting.None);
		}
	}

	[Register ("org/json/JSONArray", DoNotGenerateAcw = true)]
	public class JSONArray : Java.Lang.Object
	{
		readonly JArray _tree;

		internal JSONArray (JArray tree)
		{
			_tree = tree;
		}

		internal JArray Tree {
			get { return _tree; }
		}

		public virtual int Length ()
		{
			return _tree.Count;
		}

		public virtual Java.Lang.Object Get (int index)
		{
			if (index < 0 || index >= _tree.Count)
				throw new JSONException ("Index " + index + " out of range [0.." + _tree.Count + ")");
			var value = JsonTree.Wrap (_tree [index]);
			if (value == null)
				throw new JSONException ("Value at " + index + " is null.");
			return value;
		}

		public virtual JSONObject GetJSONObject (int index)
		{
			var json = Get (index) as JSONObject;
			if (json == null)
				throw new JSONException ("Value at " + index + " is not a JSONObject");
			return json;
		}

		public override string ToString ()
		{
			return _tree.ToString (Formatting.None);
		}
	}
}
