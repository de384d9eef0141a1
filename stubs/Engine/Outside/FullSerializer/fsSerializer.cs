// Stand-in for FullSerializer's serializer and converters: objects to and from fsData by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace FullSerializer
{
    /// <summary>Names the converter that reads and writes the class it is put on.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class fsObjectAttribute : Attribute
    {
        /// <summary>
        /// Only the converter type is kept. FullSerializer's fsObject attribute also carries a
        /// version string, previous models, a processor and a member-serialization mode, and this
        /// stub has no such settings.
        /// </summary>
        public Type Converter;
    }

    /// <summary>A custom reader and writer for one type, set up by the serializer that uses it.</summary>
    public abstract class fsConverter
    {
        public fsSerializer Serializer;

        public virtual object CreateInstance(fsData data, Type storageType)
        {
            return fsSerializer.CreateObject(storageType);
        }

        public abstract fsResult TrySerialize(object instance, out fsData serialized, Type storageType);

        public abstract fsResult TryDeserialize(fsData data, ref object instance, Type storageType);

        protected fsResult CheckKey(fsData data, string key, out fsData subitem)
        {
            subitem = null;
            return data.IsDictionary ? CheckKey(data.AsDictionary, key, out subitem) : fsResult.Fail("Expected an object holding \"" + key + "\", got " + data.Type);
        }

        protected fsResult CheckKey(Dictionary<string, fsData> data, string key, out fsData subitem)
        {
            return data.TryGetValue(key, out subitem) ? fsResult.Success : fsResult.Fail("Missing key \"" + key + "\"");
        }

        protected fsResult DeserializeMember<T>(Dictionary<string, fsData> data, string name, out T value)
        {
            value = default(T);
            if (!data.TryGetValue(name, out fsData member))
                return fsResult.Fail("Missing key \"" + name + "\"");
            object instance = value;
            fsResult result = Serializer.TryDeserialize(member, typeof(T), ref instance);
            if (result.Succeeded)
                value = (T)instance;
            return result;
        }
    }

    /// <summary>A converter for objects of TModel stored as JSON objects.</summary>
    public abstract class fsDirectConverter<TModel> : fsConverter
    {
        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            var dict = new Dictionary<string, fsData>();
            fsResult result = DoSerialize((TModel)instance, dict);
            serialized = new fsData(dict);
            return result;
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            if (!data.IsDictionary)
                return fsResult.Fail("Expected an object for " + typeof(TModel).Name + ", got " + data.Type);
            var model = (TModel)instance;
            fsResult result = DoDeserialize(data.AsDictionary, ref model);
            instance = model;
            return result;
        }

        protected abstract fsResult DoSerialize(TModel model, Dictionary<string, fsData> serialized);

        protected abstract fsResult DoDeserialize(Dictionary<string, fsData> data, ref TModel model);
    }

    /// <summary>
    /// Reads and writes objects through their public fields, [SerializeField] fields and public
    /// read-write properties; lists and arrays as JSON arrays, dictionaries as JSON objects, enums
    /// by name. A value whose type differs from the declared one carries "$type" (and "$content"
    /// when it is not a JSON object), so it reads back as the same type.
    /// </summary>
    public class fsSerializer
    {
        private const string TypeKey = "$type";
        private const string ContentKey = "$content";

        private readonly Dictionary<Type, fsConverter> converters = new Dictionary<Type, fsConverter>();
        private static readonly Dictionary<Type, List<Member>> membersByType = new Dictionary<Type, List<Member>>();

        private sealed class Member
        {
            public string Name;
            public Type Type;
            public Func<object, object> Get;
            public Action<object, object> Set;
        }

        public fsResult TrySerialize<T>(T instance, out fsData data)
        {
            return TrySerialize(typeof(T), instance, out data);
        }

        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            try
            {
                return Serialize(storageType, instance, out data);
            }
            catch (Exception e)
            {
                data = null;
                return fsResult.Fail(e.Message);
            }
        }

        public fsResult TryDeserialize<T>(fsData data, ref T instance)
        {
            object value = instance;
            fsResult result = TryDeserialize(data, typeof(T), ref value);
            if (result.Succeeded)
                instance = (T)value;
            return result;
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object instance)
        {
            if (data == null)
                return fsResult.Fail("No data to read " + storageType.Name + " from");
            try
            {
                return Deserialize(data, storageType, ref instance);
            }
            catch (Exception e)
            {
                return fsResult.Fail(e.Message);
            }
        }

        internal static object CreateObject(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        private fsConverter GetConverter(Type type)
        {
            if (!converters.TryGetValue(type, out fsConverter converter))
            {
                var attribute = type.GetCustomAttribute<fsObjectAttribute>(true);
                if (attribute != null && attribute.Converter != null)
                {
                    converter = (fsConverter)Activator.CreateInstance(attribute.Converter);
                    converter.Serializer = this;
                }
                converters[type] = converter;
            }
            return converter;
        }

        /// <summary>
        /// No "$id" or "$ref" keys are written. FullSerializer uses those keys to mark an object
        /// that is reached more than once. Here each visit writes a full copy, and a cycle of
        /// references keeps recursing through SerializeValue.
        /// </summary>
        private fsResult Serialize(Type storageType, object instance, out fsData data)
        {
            data = new fsData();
            if (instance == null)
                return fsResult.Success;

            Type type = instance.GetType();
            fsResult result = fsResult.Success;
            fsConverter converter = GetConverter(type);
            if (converter != null)
                result = converter.TrySerialize(instance, out data, storageType);
            else
                data = SerializeValue(type, instance);

            if (type != storageType && Nullable.GetUnderlyingType(storageType) != type)
            {
                var typed = new Dictionary<string, fsData> { { TypeKey, new fsData(type.FullName) } };
                if (data.IsDictionary)
                    foreach (var pair in data.AsDictionary)
                        typed[pair.Key] = pair.Value;
                else
                    typed[ContentKey] = data;
                data = new fsData(typed);
            }
            return result;
        }

        private fsData SerializeValue(Type type, object instance)
        {
            switch (instance)
            {
                case string text: return new fsData(text);
                case bool flag: return new fsData(flag);
                case char letter: return new fsData(letter.ToString());
                case Enum _: return new fsData(instance.ToString());
                case DateTime time: return new fsData(time.ToString("o", CultureInfo.InvariantCulture));
                case float _:
                case double _:
                case decimal _:
                    return new fsData(Convert.ToDouble(instance, CultureInfo.InvariantCulture));
                case ulong big: return new fsData(unchecked((long)big));
                case IConvertible _ when type.IsPrimitive: return new fsData(Convert.ToInt64(instance, CultureInfo.InvariantCulture));
                case IDictionary dictionary:
                    Type valueType = ElementTypes(type, typeof(IDictionary<,>))?[1] ?? typeof(object);
                    var dict = new Dictionary<string, fsData>();
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        Serialize(valueType, entry.Value, out fsData item).AssertSuccessWithoutWarnings();
                        dict[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = item;
                    }
                    return new fsData(dict);
                case IEnumerable enumerable:
                    Type elementType = ElementType(type);
                    var list = new List<fsData>();
                    foreach (object element in enumerable)
                    {
                        Serialize(elementType, element, out fsData item).AssertSuccessWithoutWarnings();
                        list.Add(item);
                    }
                    return new fsData(list);
            }

            var fields = new Dictionary<string, fsData>();
            foreach (Member member in GetMembers(type))
            {
                Serialize(member.Type, member.Get(instance), out fsData item).AssertSuccessWithoutWarnings();
                fields[member.Name] = item;
            }
            return new fsData(fields);
        }

        private fsResult Deserialize(fsData data, Type storageType, ref object instance)
        {
            if (data.IsDictionary && data.AsDictionary.TryGetValue(TypeKey, out fsData typeName) && typeName.Type == fsDataType.String)
            {
                Type stored = FindType(typeName.AsString);
                if (stored == null)
                    return fsResult.Fail("Unknown type " + typeName.AsString);
                if (instance != null && instance.GetType() != stored)
                    instance = null;
                storageType = stored;
                if (data.AsDictionary.TryGetValue(ContentKey, out fsData content))
                    data = content;
            }

            if (data.IsNull)
            {
                if (storageType.IsValueType && Nullable.GetUnderlyingType(storageType) == null)
                    return fsResult.Fail("null cannot be read as " + storageType.Name);
                instance = null;
                return fsResult.Success;
            }

            storageType = Nullable.GetUnderlyingType(storageType) ?? storageType;
            fsConverter converter = GetConverter(storageType);
            if (converter != null)
            {
                if (instance == null)
                    instance = converter.CreateInstance(data, storageType);
                return converter.TryDeserialize(data, ref instance, storageType);
            }

            if (storageType == typeof(object))
                storageType = NaturalType(data);
            if (storageType == typeof(string))
                return Read(data, fsDataType.String, storageType, d => d.AsString, ref instance);
            if (storageType == typeof(bool))
                return Read(data, fsDataType.Boolean, storageType, d => d.AsBool, ref instance);
            if (storageType == typeof(char))
                return Read(data, fsDataType.String, storageType, d => d.AsString[0], ref instance);
            if (storageType == typeof(DateTime))
                return Read(data, fsDataType.String, storageType, d => DateTime.Parse(d.AsString, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind), ref instance);
            if (storageType.IsEnum)
            {
                if (data.Type == fsDataType.Int64)
                    return Read(data, fsDataType.Int64, storageType, d => Enum.ToObject(storageType, d.AsInt64), ref instance);
                return Read(data, fsDataType.String, storageType, d => Enum.Parse(storageType, d.AsString), ref instance);
            }
            if (storageType == typeof(float) || storageType == typeof(double) || storageType == typeof(decimal))
            {
                if (data.Type != fsDataType.Int64 && data.Type != fsDataType.Double)
                    return fsResult.Fail("Expected a number for " + storageType.Name + ", got " + data.Type);
                instance = Convert.ChangeType(data.AsDouble, storageType, CultureInfo.InvariantCulture);
                return fsResult.Success;
            }
            if (storageType.IsPrimitive)
            {
                if (data.Type == fsDataType.Double && data.AsDouble == Math.Floor(data.AsDouble))
                    data = new fsData((long)data.AsDouble);
                if (storageType == typeof(ulong))
                    return Read(data, fsDataType.Int64, storageType, d => unchecked((ulong)d.AsInt64), ref instance);
                return Read(data, fsDataType.Int64, storageType, d => Convert.ChangeType(d.AsInt64, storageType, CultureInfo.InvariantCulture), ref instance);
            }

            fsResult result = fsResult.Success;
            if (storageType.IsArray)
            {
                if (!data.IsList)
                    return fsResult.Fail("Expected an array for " + storageType.Name + ", got " + data.Type);
                Type elementType = storageType.GetElementType();
                List<fsData> items = data.AsList;
                Array array = Array.CreateInstance(elementType, items.Count);
                for (int index = 0; index < items.Count; index++)
                {
                    object element = elementType.IsValueType ? Activator.CreateInstance(elementType) : null;
                    result += Deserialize(items[index], elementType, ref element);
                    array.SetValue(element, index);
                }
                instance = array;
                return result;
            }

            if (instance == null)
                instance = CreateObject(storageType);

            if (instance is IDictionary dictionary)
            {
                if (!data.IsDictionary)
                    return fsResult.Fail("Expected an object for " + storageType.Name + ", got " + data.Type);
                Type[] types = ElementTypes(storageType, typeof(IDictionary<,>)) ?? new[] { typeof(string), typeof(object) };
                dictionary.Clear();
                foreach (var pair in data.AsDictionary)
                {
                    object value = null;
                    result += Deserialize(pair.Value, types[1], ref value);
                    dictionary[ParseKey(pair.Key, types[0])] = value;
                }
                return result;
            }

            if (instance is IList list)
            {
                if (!data.IsList)
                    return fsResult.Fail("Expected an array for " + storageType.Name + ", got " + data.Type);
                Type elementType = ElementType(storageType);
                list.Clear();
                foreach (fsData item in data.AsList)
                {
                    object element = null;
                    result += Deserialize(item, elementType, ref element);
                    list.Add(element);
                }
                return result;
            }

            if (!data.IsDictionary)
                return fsResult.Fail("Expected an object for " + storageType.Name + ", got " + data.Type);
            Dictionary<string, fsData> fields = data.AsDictionary;
            foreach (Member member in GetMembers(storageType))
            {
                if (!fields.TryGetValue(member.Name, out fsData field))
                    continue;
                object value = member.Get(instance);
                fsResult memberResult = Deserialize(field, member.Type, ref value);
                result += memberResult;
                if (memberResult.Succeeded)
                    member.Set(instance, value);
            }
            return result;
        }

        private static fsResult Read(fsData data, fsDataType expected, Type storageType, Func<fsData, object> read, ref object instance)
        {
            if (data.Type != expected)
                return fsResult.Fail("Expected " + expected + " for " + storageType.Name + ", got " + data.Type);
            instance = read(data);
            return fsResult.Success;
        }

        private static Type NaturalType(fsData data)
        {
            switch (data.Type)
            {
                case fsDataType.String: return typeof(string);
                case fsDataType.Boolean: return typeof(bool);
                case fsDataType.Int64: return typeof(long);
                case fsDataType.Double: return typeof(double);
                case fsDataType.Array: return typeof(List<object>);
                default: return typeof(Dictionary<string, object>);
            }
        }

        private static object ParseKey(string key, Type keyType)
        {
            if (keyType.IsEnum)
                return Enum.Parse(keyType, key);
            return keyType == typeof(object) ? key : Convert.ChangeType(key, keyType, CultureInfo.InvariantCulture);
        }

        private static Type FindType(string name)
        {
            return Type.GetType(name) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
        }

        private static Type[] ElementTypes(Type type, Type genericInterface)
        {
            Type match = type.IsGenericType && type.GetGenericTypeDefinition() == genericInterface ? type
                : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == genericInterface);
            return match?.GetGenericArguments();
        }

        private static Type ElementType(Type type)
        {
            return type.IsArray ? type.GetElementType() : ElementTypes(type, typeof(IEnumerable<>))?[0] ?? typeof(object);
        }

        private static List<Member> GetMembers(Type type)
        {
            lock (membersByType)
            {
                if (membersByType.TryGetValue(type, out List<Member> members))
                    return members;
                members = new List<Member>();
                var names = new HashSet<string>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type level = type; level != null && level != typeof(object); level = level.BaseType)
                {
                    foreach (FieldInfo field in level.GetFields(flags))
                    {
                        bool marked = field.GetCustomAttributes(true).Any(a => a.GetType().Name == "SerializeField");
                        // Only [SerializeField] and [NonSerialized] are honoured here.
                        // FullSerializer also reads [fsProperty], which can rename a member, and
                        // skips members marked [fsIgnore].
                        if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)) || field.Name.Contains('<') || !(field.IsPublic || marked) || !names.Add(field.Name))
                            continue;
                        members.Add(new Member { Name = field.Name, Type = field.FieldType, Get = field.GetValue, Set = field.SetValue });
                    }
                    foreach (PropertyInfo property in level.GetProperties(flags))
                    {
                        if (property.GetIndexParameters().Length > 0 || property.GetGetMethod() == null || property.GetSetMethod() == null || !names.Add(property.Name))
                            continue;
                        members.Add(new Member { Name = property.Name, Type = property.PropertyType, Get = property.GetValue, Set = property.SetValue });
                    }
                }
                membersByType[type] = members;
                return members;
            }
        }
    }
}
