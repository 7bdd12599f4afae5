/*
 * Loads CSV text into a lookup keyed by each row's first cell, and reads typed cells from that
 * lookup by row key and column index. One call to LoadFile does everything and also hands back the
 * column-name row and column-type row through its ref arguments. The Get helpers take the returned
 * dictionary, so several tables can be kept side by side.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EvriDor.Tools
{
    /// <summary>
    /// csv阅读器
    /// </summary>
    public class CSVReader : WSingleton<CSVReader>
    {
        /// <summary>
        /// CSV字典
        /// </summary>
        Dictionary<string, string[]> csvDictionary;

        /// <summary>
        /// 构造函数
        /// </summary>
        private CSVReader()
        {

        }

        /// <summary>
        /// 加载CSV文件
        /// </summary>
        /// <param name="csvFile"></param>
        /// <param name="varNameArray"></param>
        /// <param name="varTypeArray"></param>
        /// <returns></returns>
        public Dictionary<string, string[]> LoadFile(string csvFile, ref string[] varNameArray, ref string[] varTypeArray)
        {
            // A new dictionary is made on every call, so the singleton's field only ever holds the
            // most recent table.
            csvDictionary = new Dictionary<string, string[]>();
            string[] splitLines = new string[] { "\r\n", "\n" };
            if (csvFile != null && !string.IsNullOrEmpty(csvFile))
            {
                //分行 移除空行
                string[] currLineArr = csvFile.Split(splitLines, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < currLineArr.Length; i++)
                {
                    if (currLineArr[i] != null)
                    {
                        // Every comma starts a new cell, including commas inside quotes.
                        string[] currItemArr = currLineArr[i].Split(',');
                        //i=1是成员变量名 i=2是类型
                        if (i == 1)
                        {
                            varNameArray = currItemArr;
                        }
                        else if (i == 2)
                        {
                            varTypeArray = currItemArr;
                        }
                        // Add throws on a repeated first cell, so every row, header rows included,
                        // needs a distinct first cell.
                        csvDictionary.Add(currItemArr[0], currItemArr);
                    }
                }
            }
            else
            {
                Debug.Log("CSV file didn't founded!");
                // Empty or null input returns null rather than an empty table.
                return null;
            }
            return csvDictionary;
        }

        public string GetString(Dictionary<string, string[]> dict, string iD, int column)
        {
            return dict[iD][column];
        }

        public int GetInt(Dictionary<string, string[]> dict, string iD, int column)
        {
            // A missing key throws KeyNotFoundException and a column past the row's end throws
            // IndexOutOfRangeException; only an unparsable cell gives the -1 fallback.
            if (int.TryParse(dict[iD][column], out int value))
            {
                return value;
            }
            return -1;
        }

        public float GetFloat(Dictionary<string, string[]> dict, string iD, int column)
        {
            // Parsing uses the current culture, so "1.5" may fail and return -1 where the decimal
            // separator is a comma.
            if (float.TryParse(dict[iD][column], out float value))
            {
                return value;
            }
            return -1;
        }
    }
}
