// Part of the stand-in for the game engine (UnityEngine): the members the UI library stand-in
// and the project's UI helpers call that the rest of the stand-in does not have (Unity 3 names).
using System;

namespace UnityEngine
{
	public partial class Camera
	{
		Matrix4x4? m_Projection;

		/// Unity 3 name of orthographic.
		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }

		/// The projection from the camera's settings, unless one was set.
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_Projection.HasValue) return m_Projection.Value;
				var m = new Matrix4x4();
				float near = nearClipPlane, far = farClipPlane;
				if (orthographic)
				{
					float h = orthographicSize, w = h * aspect;
					m.m00 = 1f / w; m.m11 = 1f / h; m.m22 = -2f / (far - near); m.m23 = -(far + near) / (far - near); m.m33 = 1f;
				}
				else
				{
					float f = 1f / (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
					m.m00 = f / aspect; m.m11 = f; m.m22 = -(far + near) / (far - near); m.m23 = -2f * far * near / (far - near); m.m32 = -1f;
				}
				return m;
			}
			set { m_Projection = value; }
		}

		public void ResetProjectionMatrix() { m_Projection = null; }
	}

	public partial class Component
	{
		/// Unity 3: the active flag of the component's GameObject.
		public bool active
		{
			get { return gameObject.active; }
			set { gameObject.active = value; }
		}
	}
}
