/*
 * Copies object graphs by reflection. It keeps a map from each original to its copy by reference
 * identity, so an object reached twice, including through a cycle, is copied once and the copy
 * keeps the same sharing. DeepCopy walks arrays and instance fields; Clone and Copy add
 * content-based handling for generic lists and dictionaries, and Copy fills an existing object.
 * DeepCopyByXmlSeri instead round-trips through XmlSerializer. Separately, ConfigDict loads
 * key/value pairs from an XML text resource into a static dictionary before the first scene loads.
 */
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
    /// <param name="copies">the copies made so far, by original, so a shared or cyclic reference is copied once</param>
    public static T DeepCopy<T>(T obj, Dictionary<object, object> copies = null)
    {
        // Null, strings and value types are returned as they are, so a struct that holds
        // references shares them with the original.
        if(obj == null || obj is string || obj.GetType().IsValueType )
        {
            return obj;
        }
        // A fresh identity map is created only on the outermost call; recursive calls pass theirs
        // down.
        copies = copies ?? new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        if (copies.ContainsKey(obj))
        {
            return (T)copies[obj];
        }
        // Arrays are shallow-cloned first and registered before their elements are copied, so an
        // element that refers back to the array receives the copy.
        if (obj is Array source)
        {
            Array array = (Array)source.Clone();
            copies[obj] = array;
            for (int i = 0; i < array.Length; i++)
            {
                array.SetValue(DeepCopy(array.GetValue(i), copies), i);
            }
            return (T)(object)array;
        }
        // Needs a parameterless constructor, or Activator throws. The copy is registered before
        // its fields are filled, so cyclic references resolve to it.
        object retval = Activator.CreateInstance(obj.GetType());
        copies[obj] = retval;
        // Reflection on the runtime type returns its own fields plus inherited non-private ones;
        // private fields declared in base classes are not included.
        FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        foreach( FieldInfo field in fields )
        {
            // A field that fails to copy or set is skipped silently and keeps the value the
            // constructor gave it.
            try { field.SetValue(retval,DeepCopy<object>(field.GetValue(obj), copies)); }
            catch {}
        }
        return (T)retval;
    }

    /// <summary>
    /// T must be serializable by XmlSerializer, and only public read/write members survive the
    /// round trip.
    /// </summary>
    public static T DeepCopyByXmlSeri<T>(T obj)
    {
        object retval;
        using( MemoryStream ms = new MemoryStream() )
        {
            XmlSerializer xs = new XmlSerializer(typeof(T));
            xs.Serialize(ms,obj);

            // Rewinds to the start so that Deserialize reads what Serialize just wrote.
            ms.Seek(0,SeekOrigin.Begin);
            retval = xs.Deserialize(ms);
            ms.Close();
        }
        return (T)retval;
    }

    /// <summary>
    /// obj must not be null, because the map lookup throws on a null key; the callers in Copy check
    /// for null first.
    /// </summary>
    public static object Clone(object obj, Dictionary<object, object> copies = null)
    {
        copies = copies ?? new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        if (copies.ContainsKey(obj))
        {
            return copies[obj];
        }
        // Arrays go to DeepCopy with the same map, since CreateInstance cannot build an array
        // without a length.
        if (obj is Array)
        {
            return DeepCopy(obj, copies);
        }
        Type type = obj.GetType();
        object ret = Activator.CreateInstance(type);
        Copy(ret,obj,type,copies);
        return ret;
    }

    /// <summary>
    /// Fields are taken from typeof(T), so when T is a base type only that type's fields are copied
    /// into dst in place.
    /// </summary>
    public static void Copy<T>(T dst,T src)
    {
        Copy(dst,src,typeof(T),new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
    }

    static void Copy(object dst, object src, Type type, Dictionary<object, object> copies)
    {
        // src is registered against dst first, so references back to src inside its own graph
        // point at dst.
        copies[src] = dst;
        if (type.IsGenericType)
        {
            // Generic lists are copied by content through the non-generic IList. Items are
            // appended, so any items dst already holds are kept.
            if (type.GetInterface("IList") != null)
            {
                System.Collections.IList srcList = src as System.Collections.IList;
                System.Collections.IList dstList = dst as System.Collections.IList;
                foreach (var item in srcList)
                {
                    Type t = item != null ? item.GetType() : null;
                    // Null, primitive, struct and string items are added as they are; any other
                    // item is cloned through the shared map.
                    if (t == null || t.IsPrimitive || t.IsValueType || t == typeof(string))
                    {
                        dstList.Add(item);
                    }
                    else
                    {
                        dstList.Add(Clone(item, copies));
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
                    // A key or value is cloned only when it is a reference type other than string.
                    // Add throws if dst already holds the same key.
                    if (t.IsPrimitive || t.IsValueType || t == typeof(string))
                    {
                        if (valIsSimple)
                        {
                            dstDic.Add(key, val);
                        }
                        else
                        {
                            dstDic.Add(key, Clone(val, copies));
                        }
                    }
                    else
                    {
                        if (valIsSimple)
                        {
                            dstDic.Add(Clone(key, copies), val);
                        }
                        else
                        {
                            dstDic.Add(Clone(key, copies), Clone(val, copies));
                        }

                    }
                }
                return;
            }
        }
        // Static fields are requested here and then skipped below, so only instance state is
        // copied.
        FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        foreach (var item in fields)
        {
            if (item.IsStatic)
                continue;
            // Value-type and string fields are assigned directly and reference fields are cloned.
            // A null source reference leaves dst's field as it was.
            if(item.FieldType.IsPrimitive || item.FieldType.IsValueType || item.FieldType == typeof(string))
            {
                item.SetValue(dst,item.GetValue(src));
            }else{
                object v = item.GetValue(src);
                if(v != null){
                    item.SetValue(dst,Clone(v, copies));
                }
            }
        }
    }
}

/// <summary>
/// Fills App before the first scene loads, so code in any scene's Awake can read ConfigDict.App.
/// </summary>
public class ConfigDict : MonoBehaviour
{
    public static Dictionary<string, string> App = new Dictionary<string, string>();

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void OnGameLoaded()
    {

        // Resources must contain a text asset named App; if it does not, txtAsset is null and this
        // line throws.
        TextAsset txtAsset = Resources.Load<TextAsset>("App");
        ReadXMl(new MemoryStream(txtAsset.bytes));
    }

    static void ReadXMl(Stream stream)
    {
        XmlDocument doc = new XmlDocument();

        XmlReaderSettings settings = new XmlReaderSettings();
        // Comments are dropped during the load, so they do not show up among appSettings' child
        // nodes.
        settings.IgnoreComments = true;

        using (XmlReader reader = XmlReader.Create(stream, settings))
        {
            doc.Load(reader);
        }

        // Expects a configuration root with an appSettings child, where each child carries key and
        // value attributes. An entry with key a and value b becomes App["a"] = "b".
        XmlNode config = doc.SelectSingleNode("configuration");
        XmlNode appSettings = config.SelectSingleNode("appSettings");
        foreach (XmlNode node in appSettings.ChildNodes)
        {
            string key = node.Attributes["key"].Value;
            string value = node.Attributes["value"].Value;
            // Add throws if the same key appears twice.
            App.Add(key, value);
        }
    }
}
