/*
 * Builds C# source text line by line for DataClassCreator. Each line is indented by Indent levels
 * of four spaces and ends with '\n'. WriteCurlyBrackets opens a "{" whose "}" is written by
 * ToString at the same indent, innermost first.
 */
using System.Collections.Generic;
using System.Text;

namespace EvriDor.Tools
{
    /// <summary>
    /// 脚本构建
    /// </summary>
    public class ScriptBuilder
    {
        private const string INDENT_UNIT = "    ";

        private readonly StringBuilder text = new StringBuilder();

        /// <summary>
        /// Indent levels of the brackets still open, innermost last.
        /// </summary>
        private readonly List<int> openBracketIndents = new List<int>();

        /// <summary>
        /// 缩进层级
        /// </summary>
        public int Indent { get; set; }

        /// <summary>
        /// 写入一行
        /// </summary>
        /// <param name="text">行内容</param>
        /// <param name="appendBlankLine">是否在后面空一行</param>
        public void WriteLine(string text, bool appendBlankLine)
        {
            AppendLine(Indent, text);
            if (appendBlankLine)
            {
                this.text.Append('\n');
            }
        }

        /// <summary>
        /// 写入左花括号，右花括号在 ToString 时以同样的缩进补上
        /// </summary>
        public void WriteCurlyBrackets()
        {
            AppendLine(Indent, "{");
            openBracketIndents.Add(Indent);
        }

        /// <summary>
        /// The text so far with every open bracket closed; the builder itself is left unchanged.
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder(text.ToString());
            for (int i = openBracketIndents.Count - 1; i >= 0; i--)
            {
                result.Append(IndentText(openBracketIndents[i])).Append("}\n");
            }
            return result.ToString();
        }

        private void AppendLine(int indent, string line)
        {
            text.Append(IndentText(indent)).Append(line).Append('\n');
        }

        private static string IndentText(int indent)
        {
            StringBuilder indentText = new StringBuilder();
            // A negative Indent writes no indentation.
            for (int i = 0; i < indent; i++)
            {
                indentText.Append(INDENT_UNIT);
            }
            return indentText.ToString();
        }
    }
}
