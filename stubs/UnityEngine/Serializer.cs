// Stand-in for Unity's serializer, as far as the game needs it: Instantiate copies the serialized
// fields of every component (public fields and [SerializeField] ones, not [NonSerialized] ones),
// pointing references inside the copied hierarchy at the copy; objects built for a scene get the
// serializer's defaults (empty strings and arrays, and instances of [Serializable] classes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Serializer
	{
		static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] result;
			if (_fields.TryGetValue(type, out result))
				return result;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsLiteral)
						continue;
					if (!f.IsPublic && f.GetCustomAttribute(typeof(SerializeField)) == null)
						continue;
					if (IsSerializable(f.FieldType))
						list.Add(f);
				}
			}
			result = list.ToArray();
			_fields[type] = result;
			return result;
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
				return true;
			if (typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType)
				return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.Namespace == "System")
				return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static bool IsPlainClass(Type t)
		{
			return t.IsClass && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsGenericType
				&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		internal static void ApplyDefaults(object target) { ApplyDefaults(target, 0); }

		static void ApplyDefaults(object target, int depth)
		{
			if (depth > 6)
				return;
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				if (f.GetValue(target) != null)
					continue;
				Type t = f.FieldType;
				if (t == typeof(string))
					f.SetValue(target, string.Empty);
				else if (t.IsArray)
					f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType)
					f.SetValue(target, Activator.CreateInstance(t));
				else if (IsPlainClass(t))
				{
					object value = Activator.CreateInstance(t, true);
					ApplyDefaults(value, depth + 1);
					f.SetValue(target, value);
				}
			}
		}

		internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(source.GetType()))
				f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map));
		}

		static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
		{
			// A null field stays null in the copy, whereas Unity's copy gets an empty string,
			// array or list, or a new instance of a serializable class, in its place.
			if (value == null)
				return null;
			Object obj = value as Object;
			if (!ReferenceEquals(obj, null))
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			if (type.IsArray)
			{
				Array src = (Array)value;
				Type element = type.GetElementType();
				Array copy = Array.CreateInstance(element, src.Length);
				for (int i = 0; i < src.Length; i++)
					copy.SetValue(CopyValue(src.GetValue(i), element, map), i);
				return copy;
			}
			if (type.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(type);
				Type element = type.GetGenericArguments()[0];
				foreach (object item in (IList)value)
					copy.Add(CopyValue(item, element, map));
				return copy;
			}
			// The copy takes the value's runtime type, so a subclass stored in a base-class field
			// stays a subclass, while Unity rebuilds it as the field's declared type.
			if (IsPlainClass(value.GetType()))
			{
				object copy = Activator.CreateInstance(value.GetType(), true);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}

		// Instantiate of an asset that is not a GameObject (a material, a clip): a copy by value.
		internal static Object CloneAsset(Object original)
		{
			MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
			Object copy = (Object)clone.Invoke(original, null);
			copy.destroyed = false;
			copy.name = original.name + "(Clone)";
			return copy;
		}
	}
}
