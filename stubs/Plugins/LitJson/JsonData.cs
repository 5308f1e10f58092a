// Stand-in for LitJson's JsonMapper and JsonData (library not available here); parsing and writing go to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public class JsonData
    {
        internal JToken token;

        public JsonData() { }
        internal JsonData(JToken token) { this.token = token; }
        public JsonData(string value) { token = new JValue(value); }
        public JsonData(int value) { token = new JValue(value); }
        public JsonData(long value) { token = new JValue(value); }
        public JsonData(double value) { token = new JValue(value); }
        public JsonData(bool value) { token = new JValue(value); }

        public static implicit operator JsonData(string value) { return new JsonData(value); }
        public static implicit operator JsonData(int value) { return new JsonData(value); }
        public static implicit operator JsonData(long value) { return new JsonData(value); }
        public static implicit operator JsonData(double value) { return new JsonData(value); }
        public static implicit operator JsonData(bool value) { return new JsonData(value); }

        public bool IsObject { get { return token is JObject; } }
        public bool IsArray { get { return token is JArray; } }
        public bool IsString { get { return token != null && token.Type == JTokenType.String; } }
        public int Count { get { return token is JContainer ? ((JContainer)token).Count : 0; } }
        public ICollection<string> Keys { get { return AsObject().Properties().Select(p => p.Name).ToList(); } }

        public JsonData this[string key]
        {
            get
            {
                JToken t = AsObject()[key];
                if (t == null) throw new KeyNotFoundException(key);
                return new JsonData(t);
            }
            set { AsObject()[key] = ToToken(value); }
        }

        public JsonData this[int index]
        {
            get
            {
                if (token is JObject) return new JsonData(((JObject)token).Properties().ElementAt(index).Value);
                return new JsonData(AsArray()[index]);
            }
            set
            {
                if (token is JObject) ((JObject)token).Properties().ElementAt(index).Value = ToToken(value);
                else AsArray()[index] = ToToken(value);
            }
        }

        JObject AsObject()
        {
            if (token == null) token = new JObject();
            if (!(token is JObject)) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            return (JObject)token;
        }

        JArray AsArray()
        {
            if (token == null) token = new JArray();
            if (!(token is JArray)) throw new InvalidOperationException("Instance of JsonData is not a list");
            return (JArray)token;
        }

        static JToken ToToken(JsonData data)
        {
            return data == null || data.token == null ? JValue.CreateNull() : data.token;
        }

        public string ToJson()
        {
            return JsonMapper.Write(ToToken(this));
        }

        public override string ToString()
        {
            if (token == null) return "Uninitialized JsonData";
            if (token is JObject) return "JsonData object";
            if (token is JArray) return "JsonData array";
            return Convert.ToString(((JValue)token).Value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public static class JsonMapper
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None,
            StringEscapeHandling = StringEscapeHandling.EscapeNonAscii,
        };

        public static JsonData ToObject(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return new JsonData(JToken.ReadFrom(reader));
        }

        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static string ToJson(object obj)
        {
            var data = obj as JsonData;
            if (data != null) return data.ToJson();
            return JsonConvert.SerializeObject(obj, settings);
        }

        internal static string Write(JToken token)
        {
            var sw = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(sw) { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii })
                token.WriteTo(writer);
            return sw.ToString();
        }
    }
}
