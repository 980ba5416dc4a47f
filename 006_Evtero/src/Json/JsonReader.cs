using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Evtero.Json
{
	/// <summary>
	/// Parses JSON text into plain objects: an object becomes Dictionary&lt;string, object&gt;, an
	/// array object[], a number with a fraction or exponent decimal, any other number int (long
	/// when it does not fit), and true, false and null their CLR values.
	/// </summary>
	public class JsonReader
	{
		private string _text;
		private int _position;

		public object Read(Stream stream)
		{
			using (var reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
			{
				return Read(reader.ReadToEnd());
			}
		}

		public object Read(string text)
		{
			_text = text;
			_position = 0;
			var result = ReadValue();
			SkipWhiteSpace();
			if (_position < _text.Length)
				throw Error("Unexpected data after the end of the value");
			return result;
		}

		private object ReadValue()
		{
			SkipWhiteSpace();
			if (_position >= _text.Length)
				throw Error("Unexpected end of data");
			char c = _text[_position];
			switch (c)
			{
				case '{':
					return ReadObject();
				case '[':
					return ReadArray();
				case '"':
					return ReadString();
				case 't':
					ReadLiteral("true");
					return true;
				case 'f':
					ReadLiteral("false");
					return false;
				case 'n':
					ReadLiteral("null");
					return null;
				default:
					if (c == '-' || (c >= '0' && c <= '9'))
						return ReadNumber();
					throw Error("Unexpected character '" + c + "'");
			}
		}

		private Dictionary<string, object> ReadObject()
		{
			var result = new Dictionary<string, object>();
			_position++;
			SkipWhiteSpace();
			if (Peek() == '}')
			{
				_position++;
				return result;
			}
			while (true)
			{
				SkipWhiteSpace();
				if (Peek() != '"')
					throw Error("Expected a member name");
				var name = ReadString();
				SkipWhiteSpace();
				Expect(':');
				result[name] = ReadValue();
				SkipWhiteSpace();
				if (Peek() == ',')
				{
					_position++;
					continue;
				}
				Expect('}');
				return result;
			}
		}

		private object[] ReadArray()
		{
			var result = new List<object>();
			_position++;
			SkipWhiteSpace();
			if (Peek() == ']')
			{
				_position++;
				return result.ToArray();
			}
			while (true)
			{
				result.Add(ReadValue());
				SkipWhiteSpace();
				if (Peek() == ',')
				{
					_position++;
					continue;
				}
				Expect(']');
				return result.ToArray();
			}
		}

		private string ReadString()
		{
			_position++;
			var builder = new StringBuilder();
			while (true)
			{
				if (_position >= _text.Length)
					throw Error("Unterminated string");
				char c = _text[_position++];
				if (c == '"')
					return builder.ToString();
				if (c != '\\')
				{
					builder.Append(c);
					continue;
				}
				if (_position >= _text.Length)
					throw Error("Unterminated string");
				c = _text[_position++];
				switch (c)
				{
					case 'b': builder.Append('\b'); break;
					case 'f': builder.Append('\f'); break;
					case 'n': builder.Append('\n'); break;
					case 'r': builder.Append('\r'); break;
					case 't': builder.Append('\t'); break;
					case 'u':
						if (_position + 4 > _text.Length)
							throw Error("Bad unicode escape");
						builder.Append((char)int.Parse(_text.Substring(_position, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
						_position += 4;
						break;
					default: builder.Append(c); break;
				}
			}
		}

		private object ReadNumber()
		{
			int start = _position;
			bool isFraction = false;
			while (_position < _text.Length)
			{
				char c = _text[_position];
				if (c == '.' || c == 'e' || c == 'E')
					isFraction = true;
				else if (!(c == '-' || c == '+' || (c >= '0' && c <= '9')))
					break;
				_position++;
			}
			var number = _text.Substring(start, _position - start);
			if (isFraction)
				return decimal.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
			long value = long.Parse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
			if (value >= int.MinValue && value <= int.MaxValue)
				return (int)value;
			return value;
		}

		private void ReadLiteral(string literal)
		{
			if (string.CompareOrdinal(_text, _position, literal, 0, literal.Length) != 0)
				throw Error("Unexpected literal");
			_position += literal.Length;
		}

		private void SkipWhiteSpace()
		{
			while (_position < _text.Length && char.IsWhiteSpace(_text[_position]))
				_position++;
		}

		private char Peek()
		{
			return _position < _text.Length ? _text[_position] : '\0';
		}

		private void Expect(char c)
		{
			if (Peek() != c)
				throw Error("Expected '" + c + "'");
			_position++;
		}

		private FormatException Error(string message)
		{
			return new FormatException(message + " at position " + _position);
		}
	}
}
