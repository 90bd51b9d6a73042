// Stands in for Unity: Component, Behaviour and MonoBehaviour (the base of every game script).
// Messages (Awake, Start, Update, ...) are called by Scene through reflection, private methods included.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_bAwoken;
		internal bool m_bStarted;

		public override string name
		{
			get { return m_GameObject != null ? m_GameObject.name : m_strName; }
			// A component without a game object drops the new name; in Unity every component sits
			// on a game object.
			set
			{
				if (m_GameObject != null)
				{
					m_GameObject.name = value;
				}
			}
		}

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.transform; }
		}

		public Renderer renderer
		{
			get { return m_GameObject.renderer; }
		}

		public Collider collider
		{
			get { return m_GameObject.collider; }
		}

		public bool active
		{
			get { return m_GameObject.active; }
			set { m_GameObject.active = value; }
		}

		public Component GetComponent(Type type)
		{
			return m_GameObject.GetComponent(type);
		}

		public Component GetComponent(string type)
		{
			return m_GameObject.GetComponent(type);
		}

		public Component GetComponentInChildren(Type type)
		{
			return m_GameObject.GetComponentInChildren(type);
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return m_GameObject.GetComponentsInChildren(type);
		}

		public void SendMessage(string methodName)
		{
			m_GameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			m_GameObject.SendMessage(methodName, value);
		}

		public void BroadcastMessage(string methodName)
		{
			m_GameObject.BroadcastMessage(methodName);
		}

		/// <summary>Copies the engine state of a built-in component into its copy (Instantiate).</summary>
		internal virtual void CopyFrom(Component original)
		{
		}
	}

	public class Behaviour : Component
	{
		private bool m_bEnabled = true;

		public bool enabled
		{
			get { return m_bEnabled; }
			set { m_bEnabled = value; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
