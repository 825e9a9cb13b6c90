/*
 * The code renders an EvalTree as plain text or as static HTML, one line per node. Each line shows
 * "expression => value", and a null value is shown as "null". Prepend places each node before its
 * descendants, so lines appear in depth-first pre-order. Indentation is the node's depth
 * multiplied by the indent size.
 */
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.WoningInstantie
{
    public class ExpressionTreeFormatter
    {
        public static string ToText(EvalTree tree, int indent = 4)
        {
            // Lines are joined with CRLF. With the default indent of 4, a grandchild of the root
            // is preceded by 8 spaces.
            return string.Join("\r\n", ToLines(tree, 0, indent));
        }

        private static IEnumerable<string> ToLines(EvalTree tree, int indentLevel, int indent)
        {
            return tree.Children
                .SelectMany(child => ToLines(child, indentLevel + 1, indent))
                .Prepend($"{new string(' ', indentLevel * indent)}{tree.Expression} => {tree.Value ?? "null"}");
        }

        public static string ToStaticHtmlTree(EvalTree tree, int indentWidth = 20)
        {
            return "<div class=\"evaltree\">\r\n" + string.Join("\r\n", ToStaticHtmlLines(tree, 0, indentWidth)) + "\r\n</div>";
        }

        private static IEnumerable<string> ToStaticHtmlLines(EvalTree tree, int indentLevel, int indentWidth)
        {
            return tree.Children
                .SelectMany(child => ToStaticHtmlLines(child, indentLevel + 1, indentWidth))
                .Prepend($"    <div class=\"evaltreeline\" style=\"{StaticHtmlStyle(tree, indentLevel, indentWidth)}\">{System.Security.SecurityElement.Escape(tree.Expression)} => {System.Security.SecurityElement.Escape(tree.Value?.ToString() ?? "null")}</div>");
        }

        private static string StaticHtmlStyle(EvalTree tree, int indentLevel, int indentWidth)
        {
            // A node at depth 2 with the default width of 20 gets margin-left: 40px.
            return $"margin-left: {indentLevel * indentWidth}px; color: {HtmlColor(tree.Value)}";
        }

        private static string HtmlColor(object expressionValue)
        {
            // True is shown in green and false in red. Every non-boolean value, including null, is
            // shown in black.
            if (expressionValue is bool boolean)
            {
                if (boolean)
                {
                    return "#008000";
                }
                else
                {
                    return "#c00000";
                }
            }
            else
            {
                return "black";
            }
        }
    }
}
