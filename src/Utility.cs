using System.Collections;
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;
using System.Xml;
/// <summary>
/// Clone Helper 
/// Copy object 
/// </summary>
/// <example>
///     CloneHelper.DeepCopy(obj);
///     CloneHelper.Copy(toObj,fromObj);
/// </example>
public class CloneHelper
{
    public CloneHelper()
	{
	}
    public static T DeepCopy<T>(T obj)
    {
        if(obj is string || obj.GetType().IsValueType )
        {
            return obj;
        }
        object retval = Activator.CreateInstance(obj.GetType());
        FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        foreach( FieldInfo field in fields )
        {
            try { field.SetValue(retval,DeepCopy<object>(field.GetValue(obj))); }
            catch {}
        }
        return (T)retval;
    }

    public static T DeepCopyByXmlSeri<T>(T obj)
    {
        object retval;
        using( MemoryStream ms = new MemoryStream() )
        {
            XmlSerializer xs = new XmlSerializer(typeof(T));
            xs.Serialize(ms,obj);

            ms.Seek(0,SeekOrigin.Begin);
            retval = xs.Deserialize(ms);
            ms.Close();
        }
        return (T)retval;
    }

    public static object Clone(object obj)
    {
        Type type = obj.GetType();
        object ret = Activator.CreateInstance(type);
        Copy(ret,obj,type);
        return ret;
    }

    public static void Copy<T>(T dst,T src)
    {
        Copy(dst,src,typeof(T));
    }

    static void Copy(object dst, object src, Type type)
    {
        if (type.IsGenericType)
        {
            if (type.GetInterface("IList") != null)
            {
                System.Collections.IList srcList = src as System.Collections.IList;
                System.Collections.IList dstList = dst as System.Collections.IList;
                foreach (var item in srcList)
                {
                    Type t = item.GetType();
                    if (t.IsPrimitive || t.IsValueType || t == typeof(string))
                    {
                        dstList.Add(item);
                    }
                    else
                    {
                        dstList.Add(Clone(item));
                    }
                }
                return;
            }
            else if (type.GetInterface("IDictionary") != null)
            {
                System.Collections.IDictionary srcDic = src as System.Collections.IDictionary;
                System.Collections.IDictionary dstDic = dst as System.Collections.IDictionary;
                foreach (var key in srcDic.Keys)
                {
                    object val = srcDic[key];
                    Type t = key.GetType();
                    Type vt = val != null ? val.GetType() : null;
                    bool valIsSimple = vt == null || vt.IsPrimitive || vt.IsValueType || vt == typeof(string);
                    if (t.IsPrimitive || t.IsValueType || t == typeof(string))
                    {
                        if (valIsSimple)
                        {
                            dstDic.Add(key, val);
                        }
                        else
                        {
                            dstDic.Add(key, Clone(val));
                        }
                    }
                    else
                    {
                        if (valIsSimple)
                        {
                            dstDic.Add(Clone(key), val);
                        }
                        else
                        {
                            dstDic.Add(Clone(key), Clone(val));
                        }

                    }
                }
                return;
            }
        }
        FieldInfo[] fields = type.GetFields();
        foreach (var item in fields)
        {
            if (item.IsStatic)
                continue;
            if(item.FieldType.IsPrimitive || item.FieldType.IsValueType || item.FieldType == typeof(string))
            {
                item.SetValue(dst,item.GetValue(src));
            }else{
                object v = item.GetValue(src);
                if(v != null){
                    item.SetValue(dst,Clone(v));
                }
            }
        }
    }
}

public class ConfigDict : MonoBehaviour
{
    public static Dictionary<string, string> App = new Dictionary<string, string>();

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void OnGameLoaded()
    {

        TextAsset txtAsset = Resources.Load<TextAsset>("App");
        ReadXMl(new MemoryStream(txtAsset.bytes));
    }

    static void ReadXMl(Stream stream)
    {
        XmlDocument doc = new XmlDocument();

        XmlReaderSettings settings = new XmlReaderSettings();
        settings.IgnoreComments = true;

        using (XmlReader reader = XmlReader.Create(stream, settings))
        {
            doc.Load(reader);
        }

        XmlNode config = doc.SelectSingleNode("configuration");
        XmlNode appSettings = config.SelectSingleNode("appSettings");
        foreach (XmlNode node in appSettings.ChildNodes)
        {
            string key = node.Attributes["key"].Value;
            string value = node.Attributes["value"].Value;
            App.Add(key, value);
        }
    }
}
