// Stands in for the Unity player's scenes: the levels are not written, only the objects the code looks up.
// Levels.txt holds one object a line: "level | object path | components | settings".
//   components: script or built-in names ("TextMesh", "Collider", "Light"...); "Placeholder" makes the object a
//               blank placeholder (children and components asked for are created, see Scene.cs).
//   settings:   field=value for that field of each of the object's components that has it: text, number, enum,
//               the path of an object of this level for a reference, the name of the picture for a texture (a
//               blank one so named), for an array its length or its items "a,b,c", nothing for a reference the
//               scene left empty (it stays null, see Scene.LeaveEmpty); and position=x,y,z,
//               rotation=x,y,z (euler angles), vertices=N (the vertex count of the object's mesh).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace UnityPlayer
{
	public class LevelTable
	{
		private const string PLACEHOLDER = "Placeholder";

		private class Entry
		{
			public string m_strLevel;
			public string m_strPath;
			public string[] m_astrComponents;
			public string[] m_astrSettings;
		}

		private List<Entry> m_listEntries = new List<Entry>();

		public LevelTable(string strFile)
		{
			foreach (string strLine in File.ReadAllLines(strFile))
			{
				string[] astrColumns = strLine.Split('|');
				if (strLine.Trim().StartsWith("#") || astrColumns.Length < 2)
				{
					continue;
				}
				Entry entry = new Entry();
				entry.m_strLevel = astrColumns[0].Trim();
				entry.m_strPath = astrColumns[1].Trim();
				entry.m_astrComponents = Words(astrColumns.Length > 2 ? astrColumns[2] : "");
				entry.m_astrSettings = Words(astrColumns.Length > 3 ? astrColumns[3] : "");
				m_listEntries.Add(entry);
			}
		}

		/// <summary>The scripts the levels hold once (on objects that are not placeholders).</summary>
		public List<string> LevelScripts()
		{
			List<string> listScripts = new List<string>();
			foreach (Entry entry in m_listEntries)
			{
				if (Array.IndexOf(entry.m_astrComponents, PLACEHOLDER) < 0)
				{
					listScripts.AddRange(entry.m_astrComponents);
				}
			}
			return listScripts;
		}

		/// <summary>Creates the objects of the level (Scene calls it for Application.LoadLevelAdditive).</summary>
		public void Load(string strLevel)
		{
			Dictionary<string, GameObject> dicObjects = new Dictionary<string, GameObject>();
			List<Entry> listLevel = m_listEntries.FindAll(delegate (Entry e) { return e.m_strLevel == strLevel; });
			if (listLevel.Count == 0)
			{
				Debug.LogError("Level '" + strLevel + "' couldn't be loaded because it is not in the level table");
			}
			foreach (Entry entry in listLevel)
			{
				int iSlash = entry.m_strPath.LastIndexOf('/');
				string strName = entry.m_strPath.Substring(iSlash + 1);
				GameObject go = Array.IndexOf(entry.m_astrComponents, PLACEHOLDER) >= 0 ? Scene.CreatePlaceholder(strName) : new GameObject(strName);
				if (iSlash >= 0)
				{
					go.transform.parent = dicObjects[entry.m_strPath.Substring(0, iSlash)].transform;
				}
				dicObjects[entry.m_strPath] = go;
				foreach (string strComponent in entry.m_astrComponents)
				{
					if (strComponent != PLACEHOLDER)
					{
						go.AddComponent(FindType(strComponent));
					}
				}
			}
			foreach (Entry entry in listLevel)
			{
				foreach (string strSetting in entry.m_astrSettings)
				{
					Apply(dicObjects[entry.m_strPath], strSetting, dicObjects);
				}
			}
		}

		private static void Apply(GameObject go, string strSetting, Dictionary<string, GameObject> dicObjects)
		{
			string strField = strSetting.Substring(0, strSetting.IndexOf('='));
			string strValue = strSetting.Substring(strField.Length + 1);
			if (strField == "position")
			{
				go.transform.localPosition = Xyz(strValue);
				return;
			}
			if (strField == "rotation")
			{
				go.transform.localEulerAngles = Xyz(strValue);
				return;
			}
			if (strField == "vertices")
			{
				((MeshFilter)go.GetComponent(typeof(MeshFilter))).mesh.vertices = new Vector3[int.Parse(strValue)];
				return;
			}
			bool bFound = false;
			foreach (Component c in go.GetComponentsInChildren(typeof(Component)))
			{
				FieldInfo f = c.gameObject == go ? c.GetType().GetField(strField, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
				if (f != null && strValue == "" && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
				{
					Scene.LeaveEmpty(c, strField);
					bFound = true;
				}
				else if (f != null)
				{
					f.SetValue(c, Value(f.FieldType, strValue, dicObjects));
					bFound = true;
				}
			}
			if (!bFound)
			{
				Debug.LogError("Level table: no field " + strField + " on " + go.name);
			}
		}

		private static object Value(Type type, string strValue, Dictionary<string, GameObject> dicObjects)
		{
			if (type == typeof(string))
			{
				return strValue;
			}
			int iLength;
			if (type.IsArray && int.TryParse(strValue, out iLength))
			{
				return Array.CreateInstance(type.GetElementType(), iLength);
			}
			if (type.IsArray)
			{
				string[] astrItems = strValue.Split(',');
				Array array = Array.CreateInstance(type.GetElementType(), astrItems.Length);
				for (int i = 0; i < astrItems.Length; ++i)
				{
					array.SetValue(Value(type.GetElementType(), astrItems[i], dicObjects), i);
				}
				return array;
			}
			if (type.IsEnum)
			{
				return Enum.Parse(type, strValue);
			}
			if (!typeof(UnityEngine.Object).IsAssignableFrom(type))
			{
				return Convert.ChangeType(strValue, type, CultureInfo.InvariantCulture);
			}
			if (typeof(Texture).IsAssignableFrom(type))
			{
				UnityEngine.Object picture = (UnityEngine.Object)Activator.CreateInstance(type);
				picture.name = strValue;
				return picture;
			}
			GameObject target = dicObjects.ContainsKey(strValue) ? dicObjects[strValue] : GameObject.Find(strValue);
			if (type == typeof(GameObject))
			{
				return target;
			}
			return type == typeof(Transform) ? target.transform : target.GetComponent(type);
		}

		public static Type FindType(string strName)
		{
			Type type = typeof(ResourceLoader).Assembly.GetType(strName) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + strName);
			if (type == null)
			{
				throw new ArgumentException("Level table: unknown component " + strName);
			}
			return type;
		}

		private static Vector3 Xyz(string strValue)
		{
			string[] astrXyz = strValue.Split(',');
			return new Vector3(Number(astrXyz[0]), Number(astrXyz[1]), Number(astrXyz[2]));
		}

		private static float Number(string strValue)
		{
			return float.Parse(strValue, CultureInfo.InvariantCulture);
		}

		private static string[] Words(string strColumn)
		{
			return strColumn.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		}
	}
}
