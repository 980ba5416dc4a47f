/*
 * URL-encodes and decodes strings, parses query strings into dictionaries with lower-cased keys,
 * checks for absolute URLs and builds scheme-plus-query links. Encode escapes long input in chunks
 * and, in form mode, writes spaces as '+'; Decode does the reverse. ParseQueryString decodes every
 * key and value with Decode, and LinkWithSchemaFromDict encodes every pair with Encode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Utils;

namespace Core.Http
{
	public static class UriUtil
	{
		/// <summary>
		/// Chunk length for Encode: shorter input is escaped in one call, and longer input is
		/// split, e.g. 70000 characters gives chunks of 32766, 32766 and 4468.
		/// </summary>
		private const int UriMaxLength = 32766;

		public static string Encode(string data, bool isFormData = false)
		{
			// Null or empty input gives an empty string rather than an exception.
			if (string.IsNullOrEmpty(data)) return string.Empty;

			if (data.Length < UriMaxLength)
			{
				var result = Uri.EscapeDataString(data);

				if (isFormData)
				{
					// Form encoding writes spaces as '+': "a b" escapes to "a%20b" and becomes
					// "a+b".
					result = result.Replace("%20", "+");
				}

				return result;
			}

			var stringBuilder = StringBuilderPool.Get();
			for (var startIndex = 0; startIndex < data.Length; startIndex += UriMaxLength)
			{
				var content = Uri.EscapeDataString(data.Substring(startIndex,
					Math.Min(UriMaxLength, data.Length - startIndex)));

				if (isFormData)
				{
					content = content.Replace("%20", "+");
				}
				stringBuilder.Append(content);
			}

			return stringBuilder.ToString();
		}

		/// <summary>
		/// Form mode turns '+' back into "%20" before unescaping. There is no null check, so null
		/// input throws.
		/// </summary>
		public static string Decode(string data, bool isFormData = false)
		{
			if (isFormData)
			{
				data = data.Replace("+", "%20");
			}

			return Uri.UnescapeDataString(data);
		}

		public static Dictionary<string, string> ParseQueryString(string queryString, bool isFormData = false)
		{
			if (string.IsNullOrWhiteSpace(queryString))
			{
				return new Dictionary<string, string>();
			}

			if (queryString.Contains("?"))
			{
				queryString = queryString.Substring(queryString.IndexOf('?') + 1);
			}

			var dictionary = new Dictionary<string, string>();
			// Each pair splits at its first '=' only, so "a=b=c" gives a -> "b=c". Pairs with no
			// '=', an empty key or an empty value are skipped. Keys are lower-cased after
			// decoding, and a later duplicate overwrites an earlier one: "A=1&a=2" gives a -> "2".
			foreach (var kv in queryString
				.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(p => p.Split(new[] { '=' }, 2))
				.Where(kv => kv.Length == 2 && !string.IsNullOrEmpty(kv[0]) && !string.IsNullOrEmpty(kv[1]))
				.Select(kv => new KeyValuePair<string, string>(Decode(kv[0], isFormData).ToLowerInvariant(), Decode(kv[1], isFormData))))
			{
				dictionary[kv.Key] = kv.Value;
			}

			return dictionary;
		}

		public static bool IsValidUrl(string url)
		{
			Uri uri;
			// Only absolute URLs pass; a relative one such as "/path" returns false.
			return Uri.TryCreate(url, UriKind.Absolute, out uri);
		}

		/// <summary>
		/// The scheme followed by the parameters as a query, e.g. "app://?ch=push&amp;src=mail";
		/// the link itself when there are no parameters.
		/// </summary>
		public static string LinkWithSchemaFromDict(Dictionary<string, string> parameters, string link, string schema)
		{
			if (parameters.Count == 0)
			{
				return link;
			}

			// When parameters exist, the link argument is not used. Keys and values use non-form
			// encoding, so spaces become "%20".
			return schema + "?" + string.Join("&", parameters.Select(p => Encode(p.Key) + "=" + Encode(p.Value)));
		}
	}
}
