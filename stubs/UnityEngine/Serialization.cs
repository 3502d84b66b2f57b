// Stand-in for what Unity's serializer leaves in a freshly added script's fields (empty styles, arrays, lists, blank art).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serialization
	{
		static readonly Type[] assetTypes = { typeof(Texture), typeof(Texture2D), typeof(Material), typeof(Mesh), typeof(AudioClip), typeof(Font), typeof(Sprite), typeof(Shader) };

		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && !f.IsLiteral && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null);
		}

		/// <summary>Null serialized fields of a game component: GUIStyle, arrays, lists and engine asset types get their blank values.</summary>
		internal static void FillDefaults(Component c)
		{
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f) || f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					object v = null;
					if (ft == typeof(GUIStyle)) v = new GUIStyle();
					else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
					else if (Array.IndexOf(assetTypes, ft) >= 0) v = Resources.Placeholder(ft, f.Name);
					if (v != null) f.SetValue(c, v);
				}
			}
		}
	}
}
