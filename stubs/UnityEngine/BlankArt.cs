// Stand-in for the art of the asset server: art that does not ship is a blank object of the asked type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Art is a texture, sprite, material, mesh, animation clip or animator controller, or a
	/// ScriptableObject whose serialized fields hold art and otherwise only plain values (numbers,
	/// enums, names, vectors) or records that hold art. Anything else (a record of plain values such
	/// as a text page or a timing, text assets, other assets) makes it a data asset, which gets none.
	/// </summary>
	internal static class BlankArt
	{
		private static readonly Type[] ArtTypes = { typeof(Texture), typeof(Sprite), typeof(Material), typeof(Mesh), typeof(AnimationClip), typeof(RuntimeAnimatorController) };

		/// <summary>A blank object of the type when it is art; null for a data asset.</summary>
		internal static Object Create(Type type)
		{
			if (!IsArt(type, new HashSet<Type>()))
			{
				return null;
			}
			if (!typeof(ScriptableObject).IsAssignableFrom(type))
			{
				return (Object)Activator.CreateInstance(type, true);
			}
			ScriptableObject asset = ScriptableObject.Construct(type);
			foreach (FieldInfo f in SerializedFields(type))
			{
				if (f.GetValue(asset) != null)
				{
					continue;
				}
				if (f.FieldType.IsArray)
				{
					f.SetValue(asset, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				}
				else if (Array.Exists(ArtTypes, t => t.IsAssignableFrom(f.FieldType)))
				{
					f.SetValue(asset, Create(f.FieldType));
				}
			}
			asset.Enable();
			return asset;
		}

		private static bool IsArt(Type type, HashSet<Type> visiting)
		{
			if (Array.Exists(ArtTypes, t => t.IsAssignableFrom(type)))
			{
				return !type.IsAbstract;
			}
			if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
			{
				return false;
			}
			int art, values;
			return Scan(type, visiting, out art, out values) && 0 < art;
		}

		/// <summary>Counts the art and plain-value fields; false when a field holds data.</summary>
		private static bool Scan(Type type, HashSet<Type> visiting, out int art, out int values)
		{
			art = 0;
			values = 0;
			visiting.Add(type);
			foreach (FieldInfo f in SerializedFields(type))
			{
				Type e = f.FieldType.IsArray ? f.FieldType.GetElementType()
					: f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
				int innerArt, innerValues;
				if (visiting.Contains(e))
				{
					continue;
				}
				if (typeof(Object).IsAssignableFrom(e))
				{
					if (!IsArt(e, visiting))
					{
						return false;
					}
					art++;
				}
				else if (e.IsValueType || e == typeof(string))
				{
					values++;
				}
				else if (!Scan(e, visiting, out innerArt, out innerValues) || (innerArt == 0 && 0 < innerValues))
				{
					return false;
				}
				else
				{
					art += innerArt;
				}
			}
			visiting.Remove(type);
			return true;
		}

		/// <summary>Public and [SerializeField] instance fields, not [NonSerialized], as Unity serializes them.</summary>
		private static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false))
					{
						yield return f;
					}
				}
			}
		}
	}
}
