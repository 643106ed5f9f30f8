/*
 * Writes long values as JSON strings, for example 42 becomes "42". Because CanRead is false the
 * serializer reads such values with its default handling and never calls ReadJson.
 */
using System;
using Newtonsoft.Json;

namespace BraroNia.Services.Core
{
    public class LongToStringConverter : JsonConverter
    {
        public override bool CanRead => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(long);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value?.ToString());
        }
    }
}
