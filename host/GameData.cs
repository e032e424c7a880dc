using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

/// <summary>
/// The records the editor held in the scenes' inspectors, read from src/Resources/Data/*.json.
/// Keys are the serialized field names (public or [SerializeField]), as Unity stores them.
/// </summary>
public static class GameData
{
    static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new SerializedFieldResolver() });

    public static List<StoryMode> StoryModes()
    {
        return Load<StoryMode>("StoryModes");
    }

    public static List<T> Load<T>(string name)
    {
        return Records(name).ToObject<List<T>>(serializer);
    }

    public static JArray Records(string name)
    {
        return JArray.Parse(File.ReadAllText(Path.Combine(Engine.ResourcesPath, "Data", name + ".json")));
    }

    /// <summary>A record converted to the type of the field it goes into.</summary>
    public static object Convert(JToken token, Type type)
    {
        return token.ToObject(type, serializer);
    }

    class SerializedFieldResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var members = new List<MemberInfo>();
            for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        members.Add(f);
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            property.Readable = property.Writable = true;
            return property;
        }
    }
}
