/*
 * Lets JSON objects, whose property names are always strings, be read into and written from
 * dictionaries keyed by an enum or an integer type. Reading first fills a string-keyed dictionary
 * with the serializer, then parses each name into the key type and copies the entry into a new
 * Dictionary. Writing does the reverse by turning every key into its string form. TryParseAll does
 * the per-name parsing and returns null when a name does not fit the type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine.Scripting;

namespace BraroNia.Services.Core
{
    public class NumericDictionaryConverter : JsonConverter
    {
        /// <summary>
        /// Accepts only IDictionary&lt;,&gt; or Dictionary&lt;,&gt; with an enum or integer key;
        /// derived dictionary classes and other interfaces do not match, since the generic
        /// definition is compared exactly.
        /// </summary>
        public override bool CanConvert(Type typeToConvert)
        {
            if (!typeToConvert.IsGenericType)
            {
                return false;
            }

            Type genericTypeDef = typeToConvert.GetGenericTypeDefinition();
            if ((genericTypeDef != typeof(IDictionary<,>)) && (genericTypeDef != typeof(Dictionary<,>)))
            {
                return false;
            }

            Type keyType = typeToConvert.GetGenericArguments()[0];
            return keyType.IsEnum || IsNumericType(keyType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            // A JSON null yields null; existingValue is ignored, so a fresh dictionary is always
            // returned.
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            Type keyType = objectType.GetGenericArguments()[0];
            Type valueType = objectType.GetGenericArguments()[1];

            // IDictionary<string, TIn>
            var stringKeyDictType = typeof(Dictionary<,>).MakeGenericType(typeof(string), valueType);
            var stringKeyDict = (IDictionary) Activator.CreateInstance(stringKeyDictType);
            // Values are deserialized here by the outer serializer, so converters for the value
            // type still apply.
            serializer.Populate(reader, stringKeyDict);

            // IDictionary<TKey, TIn>
            var targetKeyDictType = typeof(Dictionary<,>).MakeGenericType(keyType, valueType);
            var targetKeyDict = (IDictionary) Activator.CreateInstance(targetKeyDictType);
            foreach (DictionaryEntry entry in stringKeyDict)
            {
                string property = (string) entry.Key;
                try
                {
                    if (keyType.IsEnum)
                    {
                        // Enum names match case-insensitively, and Enum.Parse also accepts numeric
                        // text such as "2"; an unknown name throws ArgumentException, caught
                        // below.
                        targetKeyDict.Add(Enum.Parse(keyType, property, true), entry.Value);
                    }
                    else
                    {
                        // Example: key type int and property "42" give boxed 42; "abc" or
                        // "3000000000" gives null and a JsonException.
                        object target = TryParseAll(keyType, property);
                        if (target == null)
                        {
                            throw new JsonException($"failed to parse json property {property} into {keyType}");
                        }

                        // Two names that parse to the same key, e.g. "1" and "01", make Add throw
                        // ArgumentException, which is reported as a JsonException.
                        targetKeyDict.Add(target, entry.Value);
                    }
                }
                catch (ArgumentException e)
                {
                    throw new JsonException($"failed to parse json property {property}", e);
                }
            }

            return targetKeyDict;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The string-keyed copy uses the runtime type's second generic argument, so value must
            // be a generic dictionary instance.
            Type valueType = value.GetType().GetGenericArguments()[1];
            var stringKeyDictType = typeof(Dictionary<,>).MakeGenericType(typeof(string), valueType);
            var stringKeyDict = (IDictionary) Activator.CreateInstance(stringKeyDictType);
            foreach (DictionaryEntry entry in (IDictionary) value)
            {
                // Keys are written with ToString: enum keys become their names and integers their
                // digits, so reading them back goes through the parse path above.
                stringKeyDict.Add(entry.Key.ToString(), entry.Value);
            }

            serializer.Serialize(writer, stringKeyDict);
        }

        /// <summary>
        /// Covers the eight integer type codes only; floating point, decimal, char and everything
        /// else are rejected.
        /// </summary>
        internal static bool IsNumericType(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Also handles Double, DateTime and Boolean, which IsNumericType does not admit as keys;
        /// any unlisted type code leaves target null. Parsing uses the current culture.
        /// </summary>
        internal static object TryParseAll(Type typeToConvert, string valueToConvert)
        {
            object target = null;
            switch (Type.GetTypeCode(typeToConvert))
            {
                case TypeCode.Double:
                    if (double.TryParse(valueToConvert, out double parseToDouble))
                    {
                        target = parseToDouble;
                    }

                    break;
                case TypeCode.DateTime:
                    if (DateTime.TryParse(valueToConvert, out DateTime parseToDateTime))
                    {
                        target = parseToDateTime;
                    }

                    break;
                case TypeCode.Int16:
                    if (short.TryParse(valueToConvert, out short parseToShort))
                    {
                        target = parseToShort;
                    }

                    break;
                case TypeCode.Int32:
                    if (int.TryParse(valueToConvert, out int parseToInt))
                    {
                        target = parseToInt;
                    }

                    break;
                case TypeCode.Int64:
                    if (long.TryParse(valueToConvert, out long parseToLong))
                    {
                        target = parseToLong;
                    }

                    break;
                case TypeCode.Boolean:
                    if (bool.TryParse(valueToConvert, out bool parseToBool))
                    {
                        target = parseToBool;
                    }

                    break;
                case TypeCode.Byte:
                    if (byte.TryParse(valueToConvert, out byte parseToByte))
                    {
                        target = parseToByte;
                    }

                    break;
                case TypeCode.SByte:
                    if (sbyte.TryParse(valueToConvert, out sbyte parseToSByte))
                    {
                        target = parseToSByte;
                    }

                    break;
                case TypeCode.UInt16:
                    if (ushort.TryParse(valueToConvert, out ushort parseToUShort))
                    {
                        target = parseToUShort;
                    }

                    break;
                case TypeCode.UInt32:
                    if (uint.TryParse(valueToConvert, out uint parseToUInt))
                    {
                        target = parseToUInt;
                    }

                    break;
                case TypeCode.UInt64:
                    if (ulong.TryParse(valueToConvert, out ulong parseToULong))
                    {
                        target = parseToULong;
                    }

                    break;
            }

            return target;
        }
        
        
        #region preserve types
        /// <summary>
        /// Preserve keeps these concrete dictionary types from Unity code stripping.
        /// </summary>
        [Preserve]
        public class LongValueTypeDictionary : Dictionary<string, long> { }
        
        [Preserve]
        public class IntValueTypeDictionary : Dictionary<string, int> { }
        #endregion
    }
}
