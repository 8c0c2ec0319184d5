/*
 * Debug helpers for comparing objects. GetObjectPropertyAndFieldString formats a key/value
 * dictionary as brace-wrapped text, writing numbers as they are, strings in quotes and other
 * objects through JsonUtility. IsNumber decides which values count as numbers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using System;

/// <summary>
/// 比對的方法..
/// </summary>
public class CompareUtility
{
    /// <summary>
    /// 取得物件 屬性欄位的字串..
    /// </summary>
    public static string GetObjectPropertyAndFieldString(Dictionary<string, object> dict)
    {
        if(dict == null)
        {
            // Same text as an empty dictionary produces below.
            return "{ }";
        }

        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("{  \n");
        foreach (string strKey in dict.Keys)
        {
            object obj = dict[strKey];

            string srcDataString = string.Empty;

            if (obj !=null)
            {
                Type type = obj.GetType();

                // Numbers go through ToString, strings are quoted and anything else goes to
                // JsonUtility.ToJson. A null value gives an empty value after the colon.
                if(IsNumber(obj))
                {
                    srcDataString = obj.ToString();
                }
                else if(obj is string)
                {
                    srcDataString = "\"" + obj.ToString() + "\"";
                }
                else
                {
                    srcDataString = JsonUtility.ToJson(obj);
                }
            }
            else
            {
                srcDataString = string.Empty;
            }
            stringBuilder.Append(string.Format(" {0} : {1} ,\n", strKey, srcDataString));
        }
        // Drops the last two characters: the ",\n" of the final entry, or " \n" from the header
        // when the dictionary is empty, giving "{ }". Example: {"a": 1} becomes "{  \n a : 1 }".
        stringBuilder.Remove(stringBuilder.Length - 2, 2);
        stringBuilder.Append("}");

        return stringBuilder.ToString();
    }

    public static bool IsNumber(object obj)
    {
        if (object.Equals(obj, null))
        {
            return false;
        }

        Type objType = obj.GetType();
        // Unwraps a Nullable type to its underlying type before the checks.
        objType = Nullable.GetUnderlyingType(objType) ?? objType;

        // Every primitive except bool, char, IntPtr and UIntPtr counts as a number.
        if (objType.IsPrimitive)
        {
            return
                objType != typeof(bool) &&
                objType != typeof(char) &&
                objType != typeof(IntPtr) &&
                objType != typeof(UIntPtr);
        }

        // decimal is not primitive, so it is accepted separately.
        return objType == typeof(Decimal);
    }


    public static string GetObjectPropertyAndFieldString(object pOld)
    {
        return string.Empty; 
    }

    public static bool Compare(object pOld, object pNew, bool isOutputLog = false)
    {

        return true;
    }
}
