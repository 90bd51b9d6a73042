// Stands in for Unity: the engine's own loop and scene, which Unity keeps inside its native core.
//
// HOST-FACING API (used by the player stand-in and by the tests; Unity's own calls: new GameObject(name),
// GameObject.AddComponent(Type) / AddComponent<T>()):
//   Scene.Frame(float fDeltaTime)  runs one frame: Start (once, before the first Update), FixedUpdate, Update,
//                                  OnGUI on the enabled scripts of active objects; then loads the levels asked
//                                  for by Application.LoadLevelAdditive and destroys what Destroy was called on.
//   Scene.Clear()                  removes every object; resets time, input, pending levels, level scripts, quit.
//   Scene.LevelLoader              set by the host: level name -> creates that level's objects (new GameObject,
//                                  AddComponent). Their scripts get placeholders and Awake once the level is made.
//   Scene.Objects()                the objects of the scene now (for the host's screen).
//   Scene.CreatePlaceholder(name)  a new scene object that is a blank placeholder (see below).
//   Scene.LevelScripts             names of the scripts the levels hold once (managers, level roots): a field of
//                                  such a type gets the scene's existing one, or stays null until its level loads.
//   Scene.LeaveEmpty(c, strField)  that field of a script the level loader makes was left empty in the scene: it
//                                  stays null (the code looks the object up itself).
//   Scene.SetMouse(pos, bDown)     Input.mousePosition and Input.GetMouseButton(0).
//   Scene.PointedCollider          the collider Physics.Raycast hits (null: nothing under the mouse).
//   Scene.SetEvent(e)              Event.current for the next frame only (afterwards a Repaint event).
//   Scene.PressGuiButton(text)     GUI.Button with that text or tooltip answers true in the next OnGUI.
//   Scene.GuiButtons               the texts/tooltips of the GUI buttons drawn by the last OnGUI.
//   Scene.QuitRequested            set by Application.Quit.
//   Scene.Quit()                   sends OnApplicationQuit to every script.
//
// Blank placeholders: a public field of a script made by AddComponent that is still null after its constructor
// gets what the scene would have put there. A script type named in LevelScripts gets the scene's existing one
// (or stays null until its level is loaded); another script type gets the nearest one (on the same object, or
// on the script whose field made this placeholder), else a new placeholder; any other object a new placeholder
// (a child object named after the field holding the asked component; a blank Texture, Material... without a
// name, as it shows no picture of the game's). Fields typed
// Component/Behaviour/MonoBehaviour stay null (callbacks the code sets). Strings get "", lists an empty list,
// arrays of objects one placeholder item (the level table gives the lengths the code relies on), other arrays
// an empty one; null items of object arrays get placeholders. On a placeholder object only, Transform.Find and
// GetComponent create what they are asked for. Resources.Load answers a placeholder that is not in the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Scene
	{
		private const BindingFlags ALL_INSTANCE = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static List<GameObject> s_listObjects = new List<GameObject>();
		private static List<Object> s_listPendingDestroy = new List<Object>();
		internal static List<string> s_listPendingLevels = new List<string>();
		private static int s_iBatchDepth;
		private static List<Component> s_listBatch = new List<Component>();
		private static HashSet<Component> s_setToFill = new HashSet<Component>();
		private static List<KeyValuePair<Component, string>> s_listLeftEmpty = new List<KeyValuePair<Component, string>>();
		private static Dictionary<string, Type> s_dicTypes = new Dictionary<string, Type>();
		private static Dictionary<string, MethodInfo[]> s_dicMethods = new Dictionary<string, MethodInfo[]>();

		internal static Vector3 s_vMousePosition;
		internal static bool s_bMouseDown;
		internal static Event s_CurrentEvent = new Event();
		private static string s_strPressedGuiButton;
		private static List<string> s_listGuiButtons = new List<string>();

		public static Action<string> LevelLoader;
		public static HashSet<string> LevelScripts = new HashSet<string>();
		public static bool QuitRequested;
		public static Collider PointedCollider;

		public static List<string> GuiButtons
		{
			get { return s_listGuiButtons; }
		}

		public static void SetMouse(Vector3 vPosition, bool bDown)
		{
			s_vMousePosition = vPosition;
			s_bMouseDown = bDown;
		}

		public static void SetEvent(Event e)
		{
			s_CurrentEvent = e ?? new Event();
		}

		public static void PressGuiButton(string strText)
		{
			s_strPressedGuiButton = strText;
		}

		public static GameObject[] Objects()
		{
			return s_listObjects.ToArray();
		}

		public static void Frame(float fDeltaTime)
		{
			Time.s_fDeltaTime = fDeltaTime;
			Time.s_fTime += fDeltaTime;
			List<MonoBehaviour> listScripts = new List<MonoBehaviour>();
			foreach (GameObject go in s_listObjects.ToArray())
			{
				foreach (Component c in go.m_listComponents.ToArray())
				{
					MonoBehaviour script = c as MonoBehaviour;
					if (script != null)
					{
						listScripts.Add(script);
					}
				}
			}
			foreach (MonoBehaviour script in listScripts)
			{
				if (!script.m_bStarted && IsRunning(script))
				{
					script.m_bStarted = true;
					Call(script, "Start");
				}
			}
			RunAll(listScripts, "FixedUpdate");
			RunAll(listScripts, "Update");
			s_listGuiButtons.Clear();
			RunAll(listScripts, "OnGUI");
			s_strPressedGuiButton = null;
			s_CurrentEvent = new Event();
			while (s_listPendingLevels.Count > 0)
			{
				LoadLevel(s_listPendingLevels[0]);
				s_listPendingLevels.RemoveAt(0);
			}
			Object[] aDestroy = s_listPendingDestroy.ToArray();
			s_listPendingDestroy.Clear();
			foreach (Object obj in aDestroy)
			{
				DestroyNow(obj);
			}
		}

		public static void Clear()
		{
			foreach (GameObject go in s_listObjects.ToArray())
			{
				DestroyNow(go);
			}
			s_listObjects.Clear();
			s_listPendingDestroy.Clear();
			s_listPendingLevels.Clear();
			s_listBatch.Clear();
			s_setToFill.Clear();
			s_listLeftEmpty.Clear();
			s_iBatchDepth = 0;
			Time.s_fTime = 0f;
			Time.s_fDeltaTime = 0f;
			s_vMousePosition = new Vector3();
			s_bMouseDown = false;
			PointedCollider = null;
			s_CurrentEvent = new Event();
			s_strPressedGuiButton = null;
			s_listGuiButtons.Clear();
			QuitRequested = false;
			LevelScripts.Clear();
		}

		public static void Quit()
		{
			foreach (GameObject go in s_listObjects.ToArray())
			{
				foreach (Component c in go.m_listComponents.ToArray())
				{
					if (c is MonoBehaviour)
					{
						Call(c, "OnApplicationQuit");
					}
				}
			}
		}

		private static bool IsRunning(MonoBehaviour script)
		{
			return Object.IsAlive(script) && script.enabled && script.m_GameObject.m_bActive && script.m_GameObject.m_bInScene;
		}

		private static void RunAll(List<MonoBehaviour> listScripts, string strMessage)
		{
			foreach (MonoBehaviour script in listScripts)
			{
				if (script.m_bStarted && IsRunning(script))
				{
					Call(script, strMessage);
				}
			}
		}

		private static void LoadLevel(string strName)
		{
			if (LevelLoader == null)
			{
				Debug.LogError("Level '" + strName + "' couldn't be loaded: no level loader");
				return;
			}
			BeginBatch();
			try
			{
				LevelLoader(strName);
			}
			catch (Exception e)
			{
				LogException(e);
			}
			EndBatch();
		}

		internal static void Register(GameObject go)
		{
			s_listObjects.Add(go);
			go.m_bInScene = true;
		}

		internal static void Unregister(GameObject go)
		{
			s_listObjects.Remove(go);
			go.m_bInScene = false;
		}

		internal static void QueueDestroy(Object obj)
		{
			if (Object.IsAlive(obj) && !s_listPendingDestroy.Contains(obj))
			{
				s_listPendingDestroy.Add(obj);
			}
		}

		private static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj))
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null)
			{
				foreach (Transform child in go.m_Transform.m_listChildren.ToArray())
				{
					DestroyNow(child.m_GameObject);
				}
				go.m_Transform.SetParentLocal(null);
				foreach (Component c in go.m_listComponents)
				{
					c.m_bDestroyed = true;
				}
				Unregister(go);
			}
			else if (component != null && !(component is Transform))
			{
				component.m_GameObject.m_listComponents.Remove(component);
			}
			obj.m_bDestroyed = true;
		}

		// ---- creation, placeholders -------------------------------------------------------------

		private static void BeginBatch()
		{
			++s_iBatchDepth;
		}

		/// <summary>Once the outermost batch ends, its new scripts get their placeholders, then Awake.</summary>
		private static void EndBatch()
		{
			if (--s_iBatchDepth > 0)
			{
				return;
			}
			Component[] aNew = s_listBatch.ToArray();
			s_listBatch.Clear();
			foreach (Component c in aNew)
			{
				if (s_setToFill.Remove(c))
				{
					FillFields(c);
				}
			}
			foreach (Component c in aNew)
			{
				Awake(c);
			}
		}

		internal static Component AddComponent(GameObject go, Type type, bool bFill)
		{
			if (type == typeof(Transform))
			{
				return go.transform;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_listComponents.Add(c);
			BeginBatch();
			s_listBatch.Add(c);
			if (bFill)
			{
				s_setToFill.Add(c);
			}
			EndBatch();
			return c;
		}

		private static void Awake(Component c)
		{
			if (!c.m_bAwoken && c is MonoBehaviour && Object.IsAlive(c))
			{
				c.m_bAwoken = true;
				Call(c, "Awake");
			}
		}

		public static void LeaveEmpty(Component c, string strField)
		{
			s_listLeftEmpty.Add(new KeyValuePair<Component, string>(c, strField));
		}

		public static GameObject CreatePlaceholder(string strName)
		{
			GameObject go = new GameObject(strName);
			go.m_bPlaceholder = true;
			return go;
		}

		/// <summary>A blank object of the type: placeholder GameObject (holding the component asked for) or asset.</summary>
		internal static Object CreateBlank(Type type, string strName, bool bInScene, Component owner)
		{
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type))
			{
				return null;
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = CreatePlaceholder(strName);
				if (!bInScene)
				{
					Unregister(go);
				}
				if (type == typeof(GameObject))
				{
					return go;
				}
				go.m_PlaceholderOwner = owner;
				return go.GetComponent(type);
			}
			Object blank = (Object)Activator.CreateInstance(type, true);
			blank.m_strName = strName;
			return blank;
		}

		internal static Type FindType(string strName)
		{
			Type found;
			if (s_dicTypes.TryGetValue(strName, out found))
			{
				return found;
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] aTypes;
				try
				{
					aTypes = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					aTypes = e.Types;
				}
				foreach (Type t in aTypes)
				{
					if (t != null && t.Name == strName && typeof(Component).IsAssignableFrom(t))
					{
						found = t;
					}
				}
			}
			s_dicTypes[strName] = found;
			return found;
		}

		private static bool IsScriptType(Type t)
		{
			return t.Assembly != typeof(Object).Assembly;
		}

		private static bool IsSerialized(FieldInfo f)
		{
			return f.IsPublic && !f.IsInitOnly && !f.IsNotSerialized;
		}

		/// <summary>Gives the null public fields of a new script what the scene would have put there.</summary>
		private static void FillFields(Component c)
		{
			for (Type t = c.GetType(); IsScriptType(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(ALL_INSTANCE))
				{
					if (!IsSerialized(f))
					{
						continue;
					}
					object value = f.GetValue(c);
					Array array = value as Array;
					if (value == null && !s_listLeftEmpty.Remove(new KeyValuePair<Component, string>(c, f.Name)))
					{
						f.SetValue(c, BlankValue(f.FieldType, f.Name, c));
					}
					else if (array != null && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
					{
						for (int i = 0; i < array.Length; ++i)
						{
							if (array.GetValue(i) == null)
							{
								array.SetValue(BlankValue(f.FieldType.GetElementType(), f.Name + i, c), i);
							}
						}
					}
				}
			}
		}

		private static object BlankValue(Type type, string strName, Component owner)
		{
			if (type == typeof(string))
			{
				return "";
			}
			if (type.IsArray)
			{
				object item = typeof(Object).IsAssignableFrom(type.GetElementType()) ? BlankValue(type.GetElementType(), strName + "0", owner) : null;
				Array array = Array.CreateInstance(type.GetElementType(), item != null ? 1 : 0);
				if (item != null)
				{
					array.SetValue(item, 0);
				}
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Activator.CreateInstance(type);
			}
			if (type == typeof(GUIStyle) || type == typeof(GUIContent) || type == typeof(AnimationCurve))
			{
				return Activator.CreateInstance(type);
			}
			if (!typeof(Object).IsAssignableFrom(type))
			{
				return null;
			}
			if (type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
			{
				return null;
			}
			if (typeof(MonoBehaviour).IsAssignableFrom(type))
			{
				for (GameObject go = owner.m_GameObject; go != null; go = go.m_PlaceholderOwner != null ? go.m_PlaceholderOwner.m_GameObject : null)
				{
					foreach (Component near in go.m_listComponents)
					{
						if (near != owner && type.IsInstanceOfType(near))
						{
							return near;
						}
					}
				}
				if (type.IsAbstract)
				{
					return null;
				}
				if (LevelScripts.Contains(type.Name))
				{
					foreach (GameObject go in s_listObjects.ToArray())
					{
						Component existing = go.m_bPlaceholder ? null : go.FindComponent(type);
						if (existing != null)
						{
							return existing;
						}
					}
					return null;
				}
			}
			bool bObject = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			Object blank = CreateBlank(type, bObject ? strName : "", true, owner);
			GameObject goBlank = blank is Component ? ((Component)blank).m_GameObject : blank as GameObject;
			if (goBlank != null)
			{
				goBlank.m_bActive = owner.m_GameObject.m_bActive;
				goBlank.transform.SetParentLocal(owner.transform);
			}
			return blank;
		}

		// ---- Instantiate --------------------------------------------------------------------------

		/// <summary>Deep copy of the object's hierarchy; references inside it point into the copy.</summary>
		internal static Object Copy(Object original, Vector3? vPosition, Quaternion? qRotation)
		{
			GameObject root = original as GameObject;
			if (original is Component)
			{
				root = ((Component)original).m_GameObject;
			}
			if (root == null)
			{
				return original is Material ? new Material((Material)original) : original;
			}
			Dictionary<Object, Object> dicMap = new Dictionary<Object, Object>(new IdentityComparer());
			BeginBatch();
			GameObject copy = CopyHierarchy(root, null, dicMap);
			foreach (KeyValuePair<Object, Object> pair in dicMap)
			{
				if (pair.Key is Component)
				{
					CopyFields((Component)pair.Key, (Component)pair.Value, dicMap);
				}
			}
			copy.name = root.name + "(Clone)";
			copy.transform.position = vPosition ?? root.transform.position;
			copy.transform.rotation = qRotation ?? root.transform.rotation;
			EndBatch();
			return dicMap[original];
		}

		private static GameObject CopyHierarchy(GameObject original, Transform parent, Dictionary<Object, Object> dicMap)
		{
			GameObject copy = new GameObject(original.name);
			copy.m_bActive = original.m_bActive;
			copy.m_bPlaceholder = original.m_bPlaceholder;
			copy.m_PlaceholderOwner = original.m_PlaceholderOwner;
			copy.layer = original.layer;
			copy.m_Transform.SetParentLocal(parent);
			dicMap[original] = copy;
			foreach (Component c in original.m_listComponents)
			{
				if (c is Transform)
				{
					dicMap[c] = copy.m_Transform;
				}
				else if (Object.IsAlive(c))
				{
					Component cCopy = (Component)Activator.CreateInstance(c.GetType(), true);
					cCopy.m_GameObject = copy;
					copy.m_listComponents.Add(cCopy);
					s_listBatch.Add(cCopy);
					dicMap[c] = cCopy;
				}
			}
			foreach (Transform child in original.m_Transform.m_listChildren)
			{
				CopyHierarchy(child.m_GameObject, copy.m_Transform, dicMap);
			}
			return copy;
		}

		/// <summary>Scripts: their public fields (what Unity serializes). Built-ins: their whole state.</summary>
		private static void CopyFields(Component original, Component copy, Dictionary<Object, Object> dicMap)
		{
			copy.CopyFrom(original);
			if (original is Transform)
			{
				return;
			}
			for (Type t = original.GetType(); t != typeof(Component); t = t.BaseType)
			{
				bool bBuiltIn = !IsScriptType(t);
				foreach (FieldInfo f in t.GetFields(ALL_INSTANCE))
				{
					if (bBuiltIn || IsSerialized(f))
					{
						f.SetValue(copy, Remap(f.GetValue(original), dicMap, bBuiltIn));
					}
				}
			}
		}

		private static object Remap(object value, Dictionary<Object, Object> dicMap, bool bBuiltIn)
		{
			Object obj = value as Object;
			if (!ReferenceEquals(obj, null))
			{
				Object mapped;
				if (dicMap.TryGetValue(obj, out mapped))
				{
					return mapped;
				}
				return bBuiltIn && obj is Material ? new Material((Material)obj) : obj;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array arrayCopy = (Array)array.Clone();
				for (int i = 0; i < array.Length; ++i)
				{
					arrayCopy.SetValue(Remap(array.GetValue(i), dicMap, bBuiltIn), i);
				}
				return arrayCopy;
			}
			if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList listCopy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
				{
					listCopy.Add(Remap(item, dicMap, bBuiltIn));
				}
				return listCopy;
			}
			return value;
		}

		private class IdentityComparer : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b)
			{
				return ReferenceEquals(a, b);
			}

			public int GetHashCode(Object o)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
			}
		}

		// ---- messages -----------------------------------------------------------------------------

		internal static void SendMessage(GameObject go, string strMethod, object arg)
		{
			if (go.m_bActive && CallScripts(go, strMethod, arg) == 0)
			{
				Debug.LogError("SendMessage " + strMethod + " has no receiver!");
			}
		}

		internal static void BroadcastMessage(GameObject go, string strMethod, object arg)
		{
			if (BroadcastTo(go, strMethod, arg) == 0)
			{
				Debug.LogError("BroadcastMessage " + strMethod + " has no receiver!");
			}
		}

		private static int BroadcastTo(GameObject go, string strMethod, object arg)
		{
			if (!go.m_bActive)
			{
				return 0;
			}
			int iReceivers = CallScripts(go, strMethod, arg);
			foreach (Transform child in go.m_Transform.m_listChildren.ToArray())
			{
				iReceivers += BroadcastTo(child.m_GameObject, strMethod, arg);
			}
			return iReceivers;
		}

		/// <summary>Calls the method on every script of the object; returns how many have it.</summary>
		private static int CallScripts(GameObject go, string strMethod, object arg)
		{
			int iReceivers = 0;
			foreach (Component c in go.m_listComponents.ToArray())
			{
				if (c is MonoBehaviour && Object.IsAlive(c) && Call(c, strMethod, arg))
				{
					++iReceivers;
				}
			}
			return iReceivers;
		}

		private static bool Call(Component c, string strMethod)
		{
			return Call(c, strMethod, null);
		}

		/// <summary>
		/// Calls the script's method of that name with zero or one parameter (private ones too). With no
		/// argument or a null one, a parameterless overload is taken first; with an argument, an overload
		/// taking it, else a parameterless one. An exception is logged and the caller goes on, as in Unity.
		/// </summary>
		private static bool Call(Component c, string strMethod, object arg)
		{
			MethodInfo[] aMethods = Methods(c.GetType(), strMethod);
			MethodInfo noParam = null;
			MethodInfo oneParam = null;
			foreach (MethodInfo m in aMethods)
			{
				ParameterInfo[] aParams = m.GetParameters();
				if (aParams.Length == 0 && noParam == null)
				{
					noParam = m;
				}
				else if (aParams.Length == 1 && oneParam == null && (arg == null || aParams[0].ParameterType.IsInstanceOfType(arg)))
				{
					oneParam = m;
				}
			}
			MethodInfo method = (arg == null ? (noParam ?? oneParam) : (oneParam ?? noParam));
			if (method == null)
			{
				return false;
			}
			try
			{
				method.Invoke(c, method.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
			return true;
		}

		/// <summary>Logs an exception as Unity does: type, message and the game's part of the stack.</summary>
		private static void LogException(Exception e)
		{
			string strStack = e.StackTrace ?? "";
			int iCut = strStack.IndexOf("  at (wrapper managed-to-native) System.Reflection");
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + (iCut >= 0 ? strStack.Substring(0, iCut) : strStack).TrimEnd());
		}

		private static MethodInfo[] Methods(Type type, string strMethod)
		{
			string strKey = type.AssemblyQualifiedName + ":" + strMethod;
			MethodInfo[] aMethods;
			if (!s_dicMethods.TryGetValue(strKey, out aMethods))
			{
				List<MethodInfo> listMethods = new List<MethodInfo>();
				for (Type t = type; t != null && IsScriptType(t); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(ALL_INSTANCE))
					{
						if (m.Name == strMethod && m.GetParameters().Length <= 1)
						{
							listMethods.Add(m);
						}
					}
				}
				aMethods = listMethods.ToArray();
				s_dicMethods[strKey] = aMethods;
			}
			return aMethods;
		}

		// ---- GUI ----------------------------------------------------------------------------------

		internal static bool GuiButton(string strText)
		{
			if (!string.IsNullOrEmpty(strText))
			{
				s_listGuiButtons.Add(strText);
			}
			if (strText != null && strText == s_strPressedGuiButton)
			{
				s_strPressedGuiButton = null;
				return true;
			}
			return false;
		}
	}
}
