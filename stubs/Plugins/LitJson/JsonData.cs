// Stand-in for LitJson's JsonMapper and JsonData (library not available here); parsing and writing go to Newtonsoft.Json.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public class JsonData
    {
        internal JToken token;

        public JsonData() { }
        internal JsonData(JToken token) { this.token = token; }

        public static implicit operator JsonData(string value) { return new JsonData(new JValue(value)); }

        /// <summary>
        /// Only a setter exists here; LitJson's indexer also reads a key, and its JsonData converts
        /// implicitly from numbers and bools as well as strings.
        /// </summary>
        public JsonData this[string key]
        {
            set
            {
                if (token == null) token = new JObject();
                var o = token as JObject;
                if (o == null) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
                o[key] = value == null ? null : value.token;
            }
        }
    }

    public static class JsonMapper
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None,
            StringEscapeHandling = StringEscapeHandling.EscapeNonAscii,
        };

        public static JsonData ToObject(string json) { return new JsonData(JsonConvert.DeserializeObject<JToken>(json, settings)); }

        public static T ToObject<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }

        public static string ToJson(object obj)
        {
            var data = obj as JsonData;
            return JsonConvert.SerializeObject(data != null ? data.token : obj, settings);
        }
    }
}
