/*
 * Finds single-brace placeholders such as {name} in a text and substitutes values for them.
 * Doubled braces act as escapes: extraction drops them before scanning, and Evaluate turns them
 * into single braces before substituting.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLMETOR.Resources.Core
{
    public static class EvaluateHelper
    {
        public static List<string> ExtractVariables(string line)
        {
            var result = new List<string>();

            if (line == null)
            {
                return result;
            }

            // Once the doubled braces are removed, "{{x}}" contributes no token. "a {b} c" yields
            // "{b}", braces included.
            line = line.Replace("{{", "").Replace("}}", "");

            // Throws ArgumentException for nested, unclosed or unmatched braces, such as "{a" or
            // "a}".
            Validate(line);

            int index = -1;
            while (true)
            {
                // Searches for the next '{' after the previous '}'. The loop ends when no opening
                // brace remains. A token that repeats is recorded once.
                var firstStart = line.IndexOf('{', index + 1);
                index = line.IndexOf('}', firstStart + 1);
                if (index <= firstStart || firstStart <= -1)
                {
                    break;
                }

                var token = line.Substring(firstStart, index - firstStart + 1);
                if (!result.Contains(token))
                {
                    result.Add(token);
                }
            }

            return result;
        }

        private static void Validate(string line)
        {
            Action<bool> panic = (condition) =>
            {
                if (condition)
                {
                    throw new ArgumentException(string.Format("Line with broken brackets: {0}", line));
                }
            };

            bool isOpen = false;
            foreach (var instance in line)
            {
                if (instance == '{')
                {
                    panic(isOpen);
                    isOpen = true;
                }
                else if (instance == '}')
                {
                    panic(!isOpen);
                    isOpen = false;
                }
            }
            panic(isOpen);
        }

        public static string Evaluate(string format, Dictionary<string, string> values)
        {
            format = format
                .Replace("{{", "{")
                .Replace("}}", "}");

            // Each key is replaced as plain text in dictionary order, so the key "{b}" replaces
            // every occurrence of "{b}".
            return values.Aggregate(format, (current, pair) => current.Replace(pair.Key, pair.Value));

        }
    }
}
