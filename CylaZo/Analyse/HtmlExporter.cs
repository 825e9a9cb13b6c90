/*
 * Builds a complete HTML page as one string from a title, CSS rules given as a selector with
 * property/value pairs, and ready-made body lines. The output uses CRLF line breaks and four-space
 * indentation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.Analyse
{
    public class HtmlExporter
    {
        public static string CreateHtmlDocument(string title, Tuple<string, Tuple<string, string>[]>[] styles, IEnumerable<string> bodyContent)
        {
            // Each body line gets two more levels so it nests under body; empty styles or an empty
            // body leave a blank line.
            return string.Join("\r\n", new[]
            {
                "<!DOCTYPE html>",
                "<html>",
                Indent(1, "<head>"),
                Indent(2, "<meta charset=\"utf-8\">"),
                Indent(2, "<title>" + title + "</title>"),
                Indent(2, "<style>"),
                ToCss(styles),
                Indent(2, "</style>"),
                Indent(1, "</head>"),
                Indent(1, "<body>"),
                string.Join("\r\n", bodyContent.Select(line => Indent(2, line))),
                Indent(1, "</body>"),
                "</html>"
            });
        }

        /// <summary>
        /// Each rule becomes a selector line at level 3, its declarations at level 4 and a closing
        /// brace; e.g. "body" with padding 10px 20px gives body { padding: 10px 20px; } over three
        /// lines.
        /// </summary>
        private static string ToCss(Tuple<string, Tuple<string, string>[]>[] styles)
        {
            return string.Join("\r\n", styles.Select(style => string.Join("\r\n", new[]
            {
                Indent(3, style.Item1 + " {"),
                ToCss(style.Item2),
                Indent(3, "}")
            })));
        }

        private static string ToCss(Tuple<string, string>[] setters)
        {
            return string.Join("\r\n", setters.Select(setter => Indent(4, setter.Item1 + ": " + setter.Item2 + ";")));
        }

        private static string Indent(int level, string text) => $"{new string(' ', 4 * level)}{text}";
    }
}
