// Stand-in for the PlayFab client SDK (PlayFab.Json): JsonObject, JsonArray and the serializers, handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PlayFab.Json
{
    /// <summary>
    /// A parsed JSON object; nested objects and arrays are JsonObject and JsonArray, numbers long or double.
    /// </summary>
    public class JsonObject : Dictionary<string, object>
    {
        /// <summary>The value at a position, in the order the members were added.</summary>
        public object this[int index]
        {
            get { return this.ElementAt(index).Value; }
        }

        public override string ToString()
        {
            return PlayFabSimpleJson.SerializeObject(this);
        }
    }

    /// <summary>
    /// A parsed JSON array.
    /// </summary>
    public class JsonArray : List<object>
    {
        public override string ToString()
        {
            return PlayFabSimpleJson.SerializeObject(this);
        }
    }

    /// <summary>
    /// The SDK's JSON serializer.
    /// </summary>
    public static class PlayFabSimpleJson
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None,
            Converters = { new PlainJsonConverter() }
        };

        public static string SerializeObject(object json)
        {
            return JsonConvert.SerializeObject(json, Settings);
        }

        /// <summary>The SDK's serializer strategy is not kept: the second argument is ignored. No text reads as null, as in the SDK.</summary>
        public static T DeserializeObject<T>(string json, object jsonSerializerStrategy = null)
        {
            return json == null ? default(T) : JsonConvert.DeserializeObject<T>(json, Settings);
        }

        /// <summary>
        /// Reads untyped values (object, JsonObject, JsonArray) as the SDK does: objects and arrays become
        /// JsonObject and JsonArray, all the way down.
        /// </summary>
        private class PlainJsonConverter : JsonConverter
        {
            public override bool CanWrite => false;

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(object) || objectType == typeof(JsonObject) || objectType == typeof(JsonArray);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return ToPlain(JToken.Load(reader));
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }

            private static object ToPlain(JToken token)
            {
                switch (token.Type)
                {
                    case JTokenType.Object:
                        var jsonObject = new JsonObject();
                        foreach (var property in (JObject)token)
                        {
                            jsonObject[property.Key] = ToPlain(property.Value);
                        }
                        return jsonObject;
                    case JTokenType.Array:
                        var jsonArray = new JsonArray();
                        foreach (var item in (JArray)token)
                        {
                            jsonArray.Add(ToPlain(item));
                        }
                        return jsonArray;
                    case JTokenType.Null:
                    case JTokenType.Undefined:
                        return null;
                    default:
                        return ((JValue)token).Value;
                }
            }
        }
    }

    /// <summary>
    /// The SDK's pluggable serializer entry; hands on to PlayFabSimpleJson.
    /// </summary>
    public static class JsonWrapper
    {
        public static string SerializeObject(object json)
        {
            return PlayFabSimpleJson.SerializeObject(json);
        }

        public static T DeserializeObject<T>(string json)
        {
            return PlayFabSimpleJson.DeserializeObject<T>(json);
        }
    }
}
