// Stands in for Unity: GameObject, a named node of the scene holding components (Transform first).
// active is the object's own flag (Unity 3 semantics); Find looks only at active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_listComponents = new List<Component>();
		internal bool m_bActive = true;
		/// <summary>Blank placeholder: Transform.Find / GetComponent create what they are asked for.</summary>
		internal bool m_bPlaceholder;
		internal bool m_bInScene;
		/// <summary>For a placeholder: the script whose field asked for it (its references point back there).</summary>
		internal Component m_PlaceholderOwner;
		internal Transform m_Transform;
		private int m_iLayer;

		public GameObject(string name)
		{
			m_strName = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_listComponents.Add(m_Transform);
			Scene.Register(this);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public bool active
		{
			get { return m_bActive; }
			set { m_bActive = value; }
		}

		public int layer
		{
			get { return m_iLayer; }
			set { m_iLayer = value; }
		}

		public Renderer renderer
		{
			get { return (Renderer)GetComponent(typeof(Renderer)); }
		}

		public Collider collider
		{
			get { return (Collider)GetComponent(typeof(Collider)); }
		}

		public Component AddComponent(Type type)
		{
			return Scene.AddComponent(this, type, true);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			if (type == null)
			{
				return null;
			}
			Component found = FindComponent(type);
			if (found != null)
			{
				return found;
			}
			// On a placeholder, a missing concrete component is added and returned, where Unity's
			// GetComponent gives null.
			if (m_bPlaceholder && !type.IsAbstract && typeof(Component).IsAssignableFrom(type))
			{
				return AddComponent(type);
			}
			return null;
		}

		/// <summary>GetComponent without the creation on placeholders.</summary>
		internal Component FindComponent(Type type)
		{
			foreach (Component c in m_listComponents)
			{
				if (type.IsInstanceOfType(c) && IsAlive(c))
				{
					return c;
				}
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_listComponents)
			{
				for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				{
					if (t.Name == type && IsAlive(c))
					{
						return c;
					}
				}
			}
			if (m_bPlaceholder)
			{
				// The name is resolved to a type and, on a placeholder, created as above; Unity
				// gives null for a missing component.
				return GetComponent(Scene.FindType(type));
			}
			return null;
		}

		public Component GetComponentInChildren(Type type)
		{
			Component[] aComponents = GetComponentsInChildren(type);
			return aComponents.Length > 0 ? aComponents[0] : null;
		}

		/// <summary>The components of this object and of its active descendants.</summary>
		public Component[] GetComponentsInChildren(Type type)
		{
			List<Component> listResult = new List<Component>();
			CollectComponents(type, listResult, true);
			return listResult.ToArray();
		}

		private void CollectComponents(Type type, List<Component> listResult, bool bSelf)
		{
			if (!bSelf && !m_bActive)
			{
				return;
			}
			foreach (Component c in m_listComponents)
			{
				if (type.IsInstanceOfType(c) && IsAlive(c))
				{
					listResult.Add(c);
				}
			}
			foreach (Transform child in m_Transform.m_listChildren.ToArray())
			{
				child.m_GameObject.CollectComponents(type, listResult, false);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			m_bActive = state;
			foreach (Transform child in m_Transform.m_listChildren.ToArray())
			{
				child.m_GameObject.SetActiveRecursively(state);
			}
		}

		public void SendMessage(string methodName)
		{
			Scene.SendMessage(this, methodName, null);
		}

		public void SendMessage(string methodName, object value)
		{
			Scene.SendMessage(this, methodName, value);
		}

		public void BroadcastMessage(string methodName)
		{
			Scene.BroadcastMessage(this, methodName, null);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			Scene.BroadcastMessage(this, methodName, parameter);
		}

		/// <summary>Finds an active object by name, or by path "a/b/c" (a: any object, then its children).</summary>
		public static GameObject Find(string name)
		{
			string[] astrParts = name.Split('/');
			foreach (GameObject go in Scene.Objects())
			{
				if (!go.m_bActive || go.m_strName != astrParts[0])
				{
					continue;
				}
				if (astrParts.Length == 1)
				{
					return go;
				}
				Transform found = go.m_Transform.FindChild(name.Substring(astrParts[0].Length + 1), false);
				if (found != null && found.m_GameObject.m_bActive)
				{
					return found.m_GameObject;
				}
			}
			return null;
		}
	}
}
