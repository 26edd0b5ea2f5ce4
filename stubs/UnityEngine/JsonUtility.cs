// Stand-in for UnityEngine.JsonUtility: JSON with Unity's serialization rules (fields only).
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	/// <summary>
	/// Public fields and [SerializeField] non-public fields, not [NonSerialized], not readonly, of
	/// serializable types (primitives, strings, enums as numbers, arrays, List&lt;T&gt;, Unity
	/// structs and [Serializable] classes); no properties, no dictionaries. After reading, a string,
	/// array, list or serializable class field is never null (down to depth 7); Object fields may be.
	/// Null strings are written as "" and null arrays and lists as [].
	/// </summary>
	public static class JsonUtility
	{
		private static readonly JsonSerializerSettings Settings = NewSettings(false);

		/// <summary>For data assets: an Object field holds the Resources path of the asset it refers to.</summary>
		private static readonly JsonSerializerSettings AssetSettings = NewSettings(true);

		private static JsonSerializerSettings NewSettings(bool assetReferences)
		{
			JsonSerializerSettings settings = new JsonSerializerSettings
			{
				ContractResolver = new UnityContractResolver(assetReferences),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			NullValueHandling = NullValueHandling.Include,
			MissingMemberHandling = MissingMemberHandling.Ignore,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
				FloatParseHandling = FloatParseHandling.Double
			};
			if (assetReferences)
			{
				settings.Converters.Add(new AssetReferenceConverter());
			}
			return settings;
		}

		public static string ToJson(object obj)
		{
			return ToJson(obj, false);
		}

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
			{
				return "";
			}
			return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
		}

		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			}
			try
			{
				object result = Activator.CreateInstance(type, true);
				JsonConvert.PopulateObject(json, result, Settings);
				FillNulls(result, 0);
				return result;
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
		}

		/// <summary>Fills a data asset from its JSON; Object fields are read as Resources paths.</summary>
		internal static void FromJsonOverwriteAsset(string json, object asset)
		{
			JsonConvert.PopulateObject(json, asset, AssetSettings);
		}

		/// <summary>Unity's serializer depth limit for nested serializable classes.</summary>
		private const int MaxDepth = 7;

		/// <summary>Gives every null string, array, list and serializable class field a value, as Unity reads them.</summary>
		private static void FillNulls(object obj, int depth)
		{
			JsonObjectContract contract = Settings.ContractResolver.ResolveContract(obj.GetType()) as JsonObjectContract;
			if (contract == null || depth >= MaxDepth)
			{
				return;
			}
			foreach (JsonProperty p in contract.Properties)
			{
				object value = Fill(p.ValueProvider.GetValue(obj), p.PropertyType, depth + 1);
				if (value != null)
				{
					p.ValueProvider.SetValue(obj, value);
				}
			}
		}

		private static object Fill(object value, Type type, int depth)
		{
			if (value == null)
			{
				value = Empty(type);
				if (value == null && depth < MaxDepth && !typeof(Object).IsAssignableFrom(type)
					&& Settings.ContractResolver.ResolveContract(type) is JsonObjectContract contract && contract.DefaultCreator != null)
				{
					value = contract.DefaultCreator();
				}
			}
			if (value is System.Collections.IList list && !type.IsPrimitive)
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				for (int i = 0; i < list.Count; i++)
				{
					object item = Fill(list[i], element, depth);
					if (item != null)
					{
						list[i] = item;
					}
				}
			}
			else if (value != null && !(value is string) && !(value is Object) && !type.IsPrimitive && !type.IsEnum)
			{
				FillNulls(value, depth);
			}
			return value;
		}

		/// <summary>The empty value Unity gives a null string, array or list; null for other types.</summary>
		private static object Empty(Type type)
		{
			if (type == typeof(string))
			{
				return "";
			}
			if (type.IsArray)
			{
				return Array.CreateInstance(type.GetElementType(), 0);
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Activator.CreateInstance(type);
			}
			return null;
		}

		private sealed class AssetReferenceConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType)
			{
				return typeof(Object).IsAssignableFrom(objectType);
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				if (reader.TokenType == JsonToken.String)
				{
					return Resources.Load((string)reader.Value, objectType);
				}
				serializer.Deserialize(reader);
				return null;
			}

			public override bool CanWrite
			{
				get { return false; }
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>Writes a null string, array or list as its empty value.</summary>
		private sealed class EmptyForNullValueProvider : IValueProvider
		{
			private readonly IValueProvider inner;
			private readonly Type type;

			internal EmptyForNullValueProvider(IValueProvider inner, Type type)
			{
				this.inner = inner;
				this.type = type;
			}

			public object GetValue(object target)
			{
				return inner.GetValue(target) ?? Empty(type);
			}

			public void SetValue(object target, object value)
			{
				inner.SetValue(target, value);
			}
		}

		private sealed class UnityContractResolver : DefaultContractResolver
		{
			private readonly bool assetReferences;

			internal UnityContractResolver(bool assetReferences)
			{
				this.assetReferences = assetReferences;
			}

			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> members = new List<MemberInfo>();
				Stack<Type> chain = new Stack<Type>();
				for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType)
				{
					chain.Push(t);
				}
				foreach (Type t in chain)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						bool marked = f.IsPublic || f.IsDefined(typeof(SerializeField), true);
						if (marked && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && IsSerializable(f.FieldType))
						{
							members.Add(f);
						}
					}
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = true;
				p.Writable = true;
				p.ValueProvider = new EmptyForNullValueProvider(p.ValueProvider, p.PropertyType);
				return p;
			}

			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				JsonObjectContract c = base.CreateObjectContract(objectType);
				if (c.DefaultCreator == null && !objectType.IsAbstract)
				{
					// A class without a parameterless constructor is made without running one, as Unity does.
					c.DefaultCreator = () => objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null || objectType.IsValueType
						? Activator.CreateInstance(objectType, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
				}
				return c;
			}

			private bool IsSerializable(Type t)
			{
				if (t.IsPrimitive || t.IsEnum || t == typeof(string))
				{
					return true;
				}
				if (typeof(Object).IsAssignableFrom(t))
				{
					return assetReferences;
				}
				if (typeof(Delegate).IsAssignableFrom(t))
				{
					return false;
				}
				if (t.IsArray)
				{
					return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
				}
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				{
					return IsSerializable(t.GetGenericArguments()[0]);
				}
				if (t.Namespace == "UnityEngine" && t.IsValueType)
				{
					return true;
				}
				return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !t.FullName.StartsWith("System.");
			}
		}
	}
}
