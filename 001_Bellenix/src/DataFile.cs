using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

/// <summary>
/// Key/value save file: one JSON object per file, one property per key. Paths are relative to
/// Application.dataPath and may use '\' or '/'.
/// </summary>
public static class DataFile
{
    public const string DefaultPath = "../data/SaveFile.es3";

    // Structs (Vector2/3, Color, ...) are written by their public fields only, so computed
    // properties such as normalized are skipped.
    class FieldsOfStructsResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            List<MemberInfo> members = base.GetSerializableMembers(objectType);
            if (objectType.IsValueType && !objectType.IsPrimitive)
                members = members.Where(m => m is FieldInfo).ToList();
            return members;
        }
    }

    static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        ContractResolver = new FieldsOfStructsResolver(),
        ObjectCreationHandling = ObjectCreationHandling.Replace,
    });

    static string FullPath(string filePath)
    {
        string relativePath = filePath.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        return Path.GetFullPath(Path.Combine(Application.dataPath, relativePath));
    }

    static JObject Read(string fullPath)
    {
        if (!File.Exists(fullPath)) return new JObject();
        return JObject.Parse(File.ReadAllText(fullPath));
    }

    static void Write(string fullPath, JObject data)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
        File.WriteAllText(fullPath, data.ToString(Formatting.Indented));
    }

    public static void Save<T>(string key, T value)
    {
        Save(key, value, DefaultPath);
    }

    public static void Save<T>(string key, T value, string filePath)
    {
        string full = FullPath(filePath);
        JObject data = Read(full);
        data[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer);
        Write(full, data);
    }

    public static T Load<T>(string key)
    {
        return Load(key, DefaultPath, default(T));
    }

    public static T Load<T>(string key, string filePath)
    {
        return Load(key, filePath, default(T));
    }

    public static T Load<T>(string key, string filePath, T defaultValue)
    {
        JToken token;
        if (!Read(FullPath(filePath)).TryGetValue(key, out token)) return defaultValue;
        return token.ToObject<T>(serializer);
    }

    public static void DeleteKey(string key, string filePath)
    {
        string full = FullPath(filePath);
        JObject data = Read(full);
        if (data.Remove(key)) Write(full, data);
    }

    public static void DeleteFile(string filePath)
    {
        string full = FullPath(filePath);
        if (File.Exists(full)) File.Delete(full);
    }

    public static bool FileExists(string filePath)
    {
        return File.Exists(FullPath(filePath));
    }
}
