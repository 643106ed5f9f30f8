/*
 * Builds a GameConfig from a JSON text asset in Unity's Resources folder. Embedded type names are
 * honoured where declared types differ, and every IGrantType value goes through
 * GrantTypeConverter, which picks the concrete grant class from the object's type field. Any
 * failure is logged and returns null instead of throwing, so callers must handle null.
 */
using System;
using CoreKit.Config;
using Newtonsoft.Json;
using Object = System.Object;

namespace BraroNia.Services.Core
{
    using Newtonsoft.Json.Linq;
    using UnityEngine;

    public class ConfigManager
    {
        public static GameConfig From(string src)
        {
            try
            {
                // A missing resource makes Load return null, so reading text throws and ends in
                // the catch below.
                var json = Resources.Load<TextAsset>(src).text;
                var jsonSettings = new JsonSerializerSettings()
                {
                    TypeNameHandling = TypeNameHandling.Auto
                };
                jsonSettings.Converters.Add(new GrantTypeConverter());
                
                var config = JsonConvert.DeserializeObject<GameConfig>(json, jsonSettings);
                Debug.Log($"[game-config][dynamic-object]{src}\r\n{json}\r\n{ JsonConvert.SerializeObject(config)}");
                return config;
            }
            catch (Exception e)
            {
                Debug.LogError($"game config parse failed");
                Debug.LogException(e);
                return null;
            }
        }
        public class GrantTypeConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(IGrantType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JObject item = JObject.Load(reader);
                // Only an exact, case-sensitive "Password" selects PasswordAuthGrantType; any
                // other value or a missing type field gives NativeAuthGrantType.
                IGrantType grant = item["type"]?.ToString() == "Password" ? item.ToObject<PasswordAuthGrantType>() : item.ToObject<NativeAuthGrantType>();
                // Fills the chosen object again from the same JSON with the calling serializer, so
                // that serializer's settings and converters also apply.
                serializer.Populate(item.CreateReader(), grant);
                return grant;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                serializer.Serialize(writer, value);
            }
        }
    }
}
