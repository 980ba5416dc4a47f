/*
 * Builds a URI by appending name/value arguments to a base string, escaping values with
 * Uri.EscapeDataString but leaving names as given.
 */
using System;
using System.Text;

namespace Facebook.Common
{
    public class UriQueryBuilder
    {
        private bool _hasArguments;
        private readonly StringBuilder _stringBuilder = new StringBuilder();

        public UriQueryBuilder(string baseUri)
        {
            _stringBuilder.Append(baseUri);
        }

        public UriQueryBuilder AppendArgument(string name, string value)
        {
            // The first argument is introduced with '?' and later ones with '&', so base "me" plus
            // fields=id,name and limit=5 builds "me?fields=id%2Cname&limit=5".
            if (!_hasArguments)
            {
                _stringBuilder.Append("?");
                _hasArguments = true;

                _stringBuilder.AppendFormat("{0}={1}", name, Escape(value));
            }
            else
            {
                _stringBuilder.AppendFormat("&{0}={1}", name, Escape(value));
            }

            return this;
        }

        /// <summary>
        /// Formats the value with ToString, so a null value throws NullReferenceException.
        /// </summary>
        public UriQueryBuilder AppendArgument(string name, object value)
        {
            return AppendArgument(name, value.ToString());
        }

        /// <summary>
        /// ToString runs only when condition is true, so a null value is allowed when the condition
        /// is false.
        /// </summary>
        public UriQueryBuilder AppendArgumentIf(bool condition, string name, object value)
        {
            if (condition)
                return AppendArgument(name, value.ToString());
            return this;
        }

        public string Build()
        {
            return _stringBuilder.ToString();
        }

        public override string ToString()
        {
            return Build();
        }

        private string Escape(string fragment)
        {
            // Null or empty values become empty, which produces "name=".
            if (String.IsNullOrEmpty(fragment))
            {
                return String.Empty;
            }

            return Uri.EscapeDataString(fragment);
        }
    }
}
