// Stand-in for the maker's Talmenix runtime library: saving in one JSON file under persistentDataPath, and JSON through the LitJson package.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Talmenix.Uno
{
    public static class DataSave
    {
        private static Dictionary<string, string> _values;
        private static string _file;

        public static void Init(string name)
        {
            _file = Path.Combine(Application.persistentDataPath, "datasave.json");
            _values = File.Exists(_file) ? LitJson.JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(_file)) : new Dictionary<string, string>();
        }

        public static string GetString(string key) => _values.TryGetValue(key, out string value) ? value : null;

        public static void SetValue(string key, string value)
        {
            _values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            File.WriteAllText(_file, LitJson.JsonMapper.ToJson(_values));
        }
    }

    public static class BBJson
    {
        public static string Serialize(object obj) => LitJson.JsonMapper.ToJson(obj);
    }
}

namespace Talmenix.CodingTools.LitJson
{
    public static class JsonMapper
    {
        public static T ToObject<T>(string json) => global::LitJson.JsonMapper.ToObject<T>(json);

        public static string ToJson(object obj) => global::LitJson.JsonMapper.ToJson(obj);
    }
}
