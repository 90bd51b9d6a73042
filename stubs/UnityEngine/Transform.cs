// Stands in for Unity: Transform, the position/rotation/scale of a GameObject and its place in the hierarchy.
// Local values are stored; world values are computed through the parents. Translate/Rotate act in local space.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Stores local position, rotation and scale with parent and child links, and derives world
	/// values through the parents; Scene relinks hierarchies through SetParentLocal, which keeps
	/// local values.
	/// </summary>
	public sealed class Transform : Component
	{
		internal Transform m_Parent;
		internal List<Transform> m_listChildren = new List<Transform>();
		private Vector3 m_vLocalPosition;
		private Quaternion m_qLocalRotation = Quaternion.identity;
		private Vector3 m_vLocalScale = new Vector3(1f, 1f, 1f);

		public Vector3 localPosition
		{
			get { return m_vLocalPosition; }
			set { m_vLocalPosition = value; }
		}

		public Vector3 localScale
		{
			get { return m_vLocalScale; }
			set { m_vLocalScale = value; }
		}

		/// <summary>
		/// Internal here, unlike Unity, where localRotation is public.
		/// </summary>
		internal Quaternion localRotation
		{
			get { return m_qLocalRotation; }
			set { m_qLocalRotation = value; }
		}

		/// <summary>
		/// Private here, unlike Unity, where lossyScale is public.
		/// </summary>
		private Vector3 lossyScale
		{
			get { return m_Parent == null ? m_vLocalScale : Vector3.Scale(m_Parent.lossyScale, m_vLocalScale); }
		}

		public Vector3 position
		{
			get
			{
				if (m_Parent == null)
				{
					return m_vLocalPosition;
				}
				return m_Parent.position + m_Parent.rotation * Vector3.Scale(m_Parent.lossyScale, m_vLocalPosition);
			}
			set
			{
				if (m_Parent == null)
				{
					m_vLocalPosition = value;
					return;
				}
				Vector3 vLocal = Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position);
				Vector3 vScale = m_Parent.lossyScale;
				m_vLocalPosition = new Vector3(Divide(vLocal.x, vScale.x), Divide(vLocal.y, vScale.y), Divide(vLocal.z, vScale.z));
			}
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_qLocalRotation : m_Parent.rotation * m_qLocalRotation; }
			set { m_qLocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return m_qLocalRotation.eulerAngles; }
			set { m_qLocalRotation = Quaternion.Euler(value); }
		}

		/// <summary>Setting the parent keeps the world position and rotation, as in Unity.</summary>
		public Transform parent
		{
			get { return m_Parent; }
			// The local scale stays as it was, unlike Unity's parent setter, which also keeps the
			// world scale.
			set
			{
				Vector3 vPosition = position;
				Quaternion qRotation = rotation;
				SetParentLocal(value);
				position = vPosition;
				rotation = qRotation;
			}
		}

		internal void SetParentLocal(Transform newParent)
		{
			if (m_Parent != null)
			{
				m_Parent.m_listChildren.Remove(this);
			}
			m_Parent = newParent;
			if (newParent != null)
			{
				newParent.m_listChildren.Add(this);
			}
		}

		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z));
		}

		public void Rotate(Vector3 eulerAngles)
		{
			m_qLocalRotation = m_qLocalRotation * Quaternion.Euler(eulerAngles);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle));
		}

		/// <summary>Finds a child by name or by path "a/b"; on a placeholder, missing children are created.</summary>
		public Transform Find(string name)
		{
			return FindChild(name, m_GameObject.m_bPlaceholder);
		}

		internal Transform FindChild(string strPath, bool bCreate)
		{
			Transform current = this;
			foreach (string strPart in strPath.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.m_listChildren)
				{
					if (child.m_GameObject.name == strPart && IsAlive(child))
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					if (!bCreate)
					{
						return null;
					}
					next = Scene.CreatePlaceholder(strPart).transform;
					next.m_GameObject.m_bActive = current.m_GameObject.m_bActive;
					next.m_GameObject.m_PlaceholderOwner = current.m_GameObject.m_PlaceholderOwner;
					if (!current.m_GameObject.m_bInScene)
					{
						Scene.Unregister(next.m_GameObject);
					}
					next.SetParentLocal(current);
				}
				current = next;
			}
			return current;
		}

		internal override void CopyFrom(Component original)
		{
			Transform t = (Transform)original;
			m_vLocalPosition = t.m_vLocalPosition;
			m_qLocalRotation = t.m_qLocalRotation;
			m_vLocalScale = t.m_vLocalScale;
		}

		private static float Divide(float f, float fBy)
		{
			return fBy == 0f ? 0f : f / fBy;
		}
	}
}
