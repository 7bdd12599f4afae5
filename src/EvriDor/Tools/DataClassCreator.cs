/*
 * Writes a C# source file that declares a GameData subclass with one auto-property for each CSV
 * column. The names and types come from LoadFile's ref arrays.
 */
using System.IO;

namespace EvriDor.Tools
{
    /// <summary>
    /// 数据类创建
    /// </summary>
    public class DataClassCreator
    {
        /// <summary>
        /// 创建类
        /// </summary>
        /// <param name="folderPath">文件夹路径</param>
        /// <param name="csvFileName">类名</param>
        static public void CreateClass(string folderPath, string csvFileName, string[] varNames, string[] varTypes)
        {
            ScriptBuilder scriptBuilder = new ScriptBuilder();
            scriptBuilder.WriteLine("public class " + csvFileName + " : GameData", false);
            scriptBuilder.WriteCurlyBrackets();
            scriptBuilder.Indent++;

            // 写入成员变量
            for (int i = 0; i < varNames.Length; i++)
            {
                // Columns typed NOTVAR get no property; varTypes is read at each varNames index,
                // so it must be at least as long.
                if (varTypes[i] != "NOTVAR")
                {
                    scriptBuilder.WriteLine("public " + varTypes[i] + " " + varNames[i] + " { get; set; }", false);
                }
            }
            string allClassText = scriptBuilder.ToString();
            // The folder is joined by plain concatenation, so it must end with a separator; any
            // existing file of that name is overwritten.
            File.WriteAllText(folderPath + csvFileName + ".cs", allClassText);
        }
    }
}
