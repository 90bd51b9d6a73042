// Stands in for Unity: UnityEngine.Object, the base of everything the engine holds.
// Destroyed objects compare equal to null (operator == and the implicit bool), as in Unity.
using System;

namespace UnityEngine
{
	public class Object
	{
		internal string m_strName = "";
		internal bool m_bDestroyed;

		public virtual string name
		{
			get { return m_strName; }
			set { m_strName = value; }
		}

		/// <summary>True while the object exists (not null, not destroyed).</summary>
		internal static bool IsAlive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.m_bDestroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool bAliveA = IsAlive(a);
			bool bAliveB = IsAlive(b);
			if (!bAliveA || !bAliveB)
			{
				return bAliveA == bAliveB;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return IsAlive(o);
		}

		public override bool Equals(object other)
		{
			return (other == null || other is Object) && this == (Object)other;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return m_strName + " (" + GetType().Name + ")";
		}

		/// <summary>Destroys the object at the end of the current frame, as Unity does.</summary>
		public static void Destroy(Object obj)
		{
			Scene.QueueDestroy(obj);
		}

		public static Object Instantiate(Object original)
		{
			return Scene.Copy(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Scene.Copy(original, position, rotation);
		}
	}
}
