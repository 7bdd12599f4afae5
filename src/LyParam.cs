/*
 * Stores string key/value pairs and converts them to and from a flat text form such as
 * "a=1&b=[x,y]". The string constructor walks the text with paramStrFindIdentifier to find
 * separators that are not escaped, then strips the escape backslashes with toRealStr. toString
 * does the reverse through toStringCheck. A value wrapped in brackets is an array whose elements
 * are split on unescaped commas, and an element can itself be serialized LyParam text, which is
 * how getArrayLyParam and setArrayLyParam nest objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class LyParam
{
    /// <summary>
    /// Public and held by reference: the dictionary constructor keeps the caller's instance, so
    /// later edits made through either reference are seen by both.
    /// </summary>
    public Dictionary<string, string> param;

    public LyParam()
    {
        param = new Dictionary<string, string>();
    }

    /// <summary>
    /// A null argument gives an empty map, so param is not null after either of the first two
    /// constructors.
    /// </summary>
    public LyParam(Dictionary<string, string> param)
    {
        if (param != null)
        {
            this.param = param;
        }
        else
        {
            this.param = new Dictionary<string, string>();
        }
    }

    /// <summary>
    /// Parses text such as "a=[1,2]&amp;b=3", where each pass starts at i, the start of a key, and
    /// picks a branch by whether the next unescaped "[" or "&amp;" comes first. Traced: at i=0, "["
    /// at 2 comes before "&amp;" at 7, so a="[1,2]" is stored and i jumps to 7. The last pass finds
    /// no "&amp;", stores b="3" and stops. Any exception, including Add meeting a repeated key,
    /// empties the whole map.
    /// </summary>
    public LyParam(string paramStr)
    {
        try
        {
            // Created before the null check, so a null string yields an empty map and the catch
            // block has a map to clear.
            param = new Dictionary<string, string>();
            if (paramStr == null)
            {
                return;
            }

            int pos;
            int pos2;
            int pos3;
            int pos4;

            int len = paramStr.Length;
            for (int i = 0; i < paramStr.Length; i++)
            {
                pos = paramStrFindIdentifier(paramStr, "&", i);
                pos2 = paramStrFindIdentifier(paramStr, "[", i);

                // Array branch: an unescaped "[" lies before the next "&", or no "&" is left. Both
                // tests require the "[" index to be above zero.
                if ((pos2 < pos && pos2 > 0) || (pos == -1 && pos2 > 0))
                {
                    pos4 = paramStrFindIdentifier(paramStr, "]", pos2);
                    pos3 = paramStrFindIdentifier(paramStr, "=", i);
                    string key = string.Empty;
                    string value = string.Empty;
                    if (pos3 < pos2)
                    {
                        key = paramStr.Substring(i, pos3 - i);
                        // The length pos4-pos3 runs from just after "=" through the closing "]",
                        // so a value that starts with "[" keeps both brackets, and toRealStr then
                        // leaves it untouched.
                        value = paramStr.Substring(pos3 + 1, pos4 - pos3);
                        if (key.Length > 0)
                        {
                            toRealStr(ref key);
                            toRealStr(ref value);
                            param.Add(key, value);
                        }
                        // Points i at the character after "]", normally the "&", and the loop's
                        // i++ then moves onto the next key. When "=" lies after "[", nothing is
                        // stored and the segment is skipped.
                        i = pos4 + 1;
                    }
                    else
                    {
                        i = pos4 + 1;
                    }
                }
                else if ((pos < pos2 && pos > 0) || (pos2 == -1 && pos > 0))
                {
                    pos3 = paramStrFindIdentifier(paramStr, "=", i);
                    string key = string.Empty;
                    string value = string.Empty;
                    if (pos3 < pos)
                    {
                        key = paramStr.Substring(i, pos3 - i);
                        // The value is the text strictly between "=" and "&". Setting i = pos
                        // lands on the "&", and i++ steps over it.
                        value = paramStr.Substring(pos3 + 1, pos - pos3 - 1);
                        if (key.Length > 0)
                        {
                            toRealStr(ref key);
                            toRealStr(ref value);
                            param.Add(key, value);
                        }
                        i = pos;
                    }
                    else
                    {
                        i = pos;
                    }
                }
                else
                {
                    // Final segment: no "[" or "&" lies ahead, so the value runs to the end of the
                    // string. The loop ends here whether or not a pair was stored.
                    pos3 = paramStrFindIdentifier(paramStr, "=", i);
                    string key = string.Empty;
                    string value = string.Empty;
                    // Stores a pair only when an "=" is found past index 0 and no "&" remains.
                    if (pos3 > 0 && pos == -1 && (len - pos3 - 1) >= 0)
                    {
                        key = paramStr.Substring(i, pos3 - i);
                        value = paramStr.Substring(pos3 + 1, len - pos3 - 1);
                        if (key.Length > 0)
                        {
                            toRealStr(ref key);
                            toRealStr(ref value);
                            param.Add(key, value);
                        }
                        i = pos;
                    }
                    break;
                }
            }
        }
        catch
        {
            param.Clear();
        }
    }

    /// <summary>
    /// Returns the index of the next unescaped occurrence of str at or after startPos, or -1. An
    /// occurrence preceded by an odd number of backslashes is escaped, and the search resumes one
    /// past it; an even count means the backslashes escape each other. For "a\,b" searched for ","
    /// from 0, the comma at 2 has one backslash before it and is skipped. Backslashes are only
    /// counted back as far as startPos.
    /// </summary>
    private int paramStrFindIdentifier(string paramStr, string str, int startPos)
    {
        int pos = startPos;
        while (true)
        {
            pos = paramStr.IndexOf(str, pos);
            if (pos != -1)
            {
                if (pos == 0)//第0位不可能存在转义
                {
                    return pos;
                }
                else
                {
                    int num = 0;//连续的反斜杠数量

                    //从标识符/&/=的前方开始计数反斜杠
                    for (int i = pos - 1; i >= startPos; i--)
                    {
                        if (paramStr[i] == '\\')
                        {
                            num++;
                        }
                        else
                        {
                            break;
                        }
                    }

                    if (num % 2 == 1)//如果是奇数个反斜杠，代表这个位置的标识符/&/=被反斜杠转义
                    {
                        pos++;
                    }
                    else
                    {
                        return pos;
                    }
                }
            }
            else
            {
                return pos;
            }
        }
    }

    /// <summary>
    /// Removes escapes in place: each backslash is dropped and the character after it is kept, so
    /// "a\,b" becomes "a,b". When the kept character is itself a backslash, the scan steps past it,
    /// so a doubled backslash becomes a single one. A lone trailing backslash stays, because pos
    /// must be below Length-1. A fully bracketed string is returned unchanged so that its escapes
    /// survive until getArray splits it.
    /// </summary>
    private void toRealStr(ref string str)
    {
        if (str.Length >= 2 && str[0] == '[' && str[str.Length - 1] == ']')
        {
            return;
        }
        int pos = 0;
        while (true)
        {
            pos = str.IndexOf('\\', pos);
            if (pos < str.Length - 1 && pos >= 0)
            {
                str = str.Remove(pos, 1);
                if (str[pos] == '\\')
                {
                    pos++;
                }
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Puts a backslash before every comma, bracket, "&amp;", "=" and backslash, so "a=b" becomes
    /// "a\=b". The i++ skips the inserted backslash so that the same character is not escaped
    /// twice. Bracketed strings stay raw so arrays remain parseable, and null stays null.
    /// </summary>
    private void toStringCheck(ref string str)
    {
        if (str == null)
        {
            return;
        }

        if (str.Length >= 2 && str[0] == '[' && str[str.Length - 1] == ']')
        {//不转换数组
            return;
        }

        for (int i = 0; i < str.Length; i++)
        {
            if (str[i] == ',' || str[i] == '[' || str[i] == ']' || str[i] == '&' || str[i] == '=' || str[i] == '\\')
            {
                str = str.Insert(i, "\\");
                i++;
            }
        }
    }

    /// <summary>
    /// Joins pairs as key=value separated by "&amp;", in the dictionary's enumeration order. An
    /// empty map gives an empty string.
    /// </summary>
    public string toString()
    {
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, string> pair in param)
        {
            string key = pair.Key;
            string value = pair.Value;
            toStringCheck(ref key);
            toStringCheck(ref value);
            if (sb.Length == 0)
            {
                sb.AppendFormat("{0}={1}", key, value);
            }
            else
            {
                sb.AppendFormat("&{0}={1}", key, value);
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// A missing key gives string.Empty rather than null, since getArray reads the result's Length
    /// directly.
    /// </summary>
    public string getString(string key)
    {
        if (param.ContainsKey(key))
        {
            try
            {
                return param[key];
            }
            catch
            {
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Null or empty keys are ignored without error. An existing key is overwritten, unlike the
    /// parser's Add, which throws on a repeat.
    /// </summary>
    public void setString(string key, string value)
    {
        if (key == null || key.Length == 0)
        {
            return;
        }
        param[key] = value;
    }

    /// <summary>
    /// Returns defValue when the key is missing or int.Parse throws. For example, "12" gives 12,
    /// while "x" or "" gives defValue.
    /// </summary>
    public int getInt(string key, int defValue = 0)
    {
        if (param.ContainsKey(key))
        {
            string value = param[key];
            try
            {
                return int.Parse(value);
            }
            catch
            {
            }
        }
        return defValue;
    }

    public void setInt(string key, int value)
    {
        if (key == null || key.Length == 0)
        {
            return;
        }
        param[key]= value.ToString();
    }

    /// <summary>
    /// Splits a bracketed value into unescaped elements, so "[a,b\,c]" gives "a" and "b,c". The
    /// scan starts at index 1, after "[". Each cut ends at the next unescaped comma, and the last
    /// element stops just before "]". A value of "[]", or any value that is not bracketed, gives an
    /// empty list because Length must exceed 2.
    /// </summary>
    public List<string> getArray(string key)
    {
        string value = getString(key);
        List<string> list = new List<string>();
        if(value.Length > 2 && value[0] == '[' && value[value.Length - 1] == ']')
        {
            int pos;
            int i = 1;
            for (; i < value.Length; i = pos + 1)
            {
                pos = paramStrFindIdentifier(value, ",", i);
                if (pos == -1)
                {
                    string temp = value.Substring(i, value.Length-1-i);
                    toRealStr(ref temp);
                    list.Add(temp);
                    break;
                }
                string temp2 = value.Substring(i, pos - i);
                toRealStr(ref temp2);
                list.Add(temp2);
            }
        }
        return list;
    }

    /// <summary>
    /// Splits the same way as getArray, but the elements keep their escapes, so nested serialized
    /// LyParam text can be handed to the string constructor.
    /// </summary>
    public List<string> getArrayOriginal(string key)
    {
        string value = getString(key);
        List<string> list = new List<string>();
        if (value.Length > 2 && value[0] == '[' && value[value.Length - 1] == ']')
        {
            int pos;
            int i = 1;
            for (; i < value.Length; i = pos + 1)
            {
                pos = paramStrFindIdentifier(value, ",", i);
                if (pos == -1)
                {
                    list.Add(value.Substring(i, value.Length - 1 - i));
                    break;
                }
                list.Add(value.Substring(i, pos - i));
            }
        }
        return list;
    }

    /// <summary>
    /// Stores "[e1,e2]" with each element escaped by toStringCheck, and removes the trailing comma
    /// after the loop. A null or empty list stores "[]", which getArray reads back as an empty
    /// list.
    /// </summary>
    public void setArray(string key, List<string> value)
    {
        if (key == null || key.Length == 0)
        {
            return;
        }
        string temp = "[";
        if (value != null && value.Count > 0)
        {
            for (int i = 0; i < value.Count; i++)
            {
                string str = value[i];
                toStringCheck(ref str);
                temp += str;
                temp += ",";
            }
            temp = temp.Remove(temp.Length-1, 1);
        }
        temp += "]";
        setString(key, temp);
    }

    /// <summary>
    /// Each raw element becomes a LyParam, and elements that parse to no pairs are dropped, so the
    /// result can be shorter than the stored array.
    /// </summary>
    public List<LyParam> getArrayLyParam(string key)
    {
        List<string> strlist = getArrayOriginal(key);
        List<LyParam> lyParamlist = new List<LyParam>();
        if (strlist.Count > 0)
        {
            foreach (string item in strlist)
            {
                LyParam lyParam = new LyParam(item);
                if (lyParam.param.Count > 0)
                {
                    lyParamlist.Add(lyParam);
                }
            }
        }
        return lyParamlist;
    }

    /// <summary>
    /// Items that serialize to "" are skipped, and the trailing comma is removed only when temp
    /// holds more than the opening "[", so an all-empty input still stores "[]". Item text goes
    /// inside the brackets unescaped, and the outer toString leaves bracketed values raw.
    /// </summary>
    public void setArrayLyParam(string key, List<LyParam> value)
    {
        if (key == null || key.Length == 0)
        {
            return;
        }
        string temp = "[";
        if (value != null && value.Count > 0)
        {
            foreach (LyParam item in value)
            {
                string str = item.toString();
                if (str.Length > 0)
                {
                    temp += str;
                    temp += ",";
                }
            }
            if (temp.Length > 1)
            {
                temp = temp.Remove(temp.Length - 1, 1);
            }
        }
        temp += "]";
        setString(key, temp);
    }
}
