// Stand-in for Unity's UnityEngine.JsonUtility (no Unity here): public fields of [Serializable] classes via System.Text.Json.
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions mOptions = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => obj == null ? string.Empty : JsonSerializer.Serialize(obj, obj.GetType(), mOptions);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, mOptions);
    }
}
