// Stand-in for Unity 4's Matrix4x4 (UnityEngine): 4x4 transform matrices (column vectors, as Unity's).
using System;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;

		public float this[int row, int col]
		{
			get
			{
				// The index is row*4+col here, so a column outside 0..3 lands on another element:
				// [0,5] reads m11. Unity's indexer throws for it.
				switch (row * 4 + col)
				{
				case 0: return m00;
				case 1: return m01;
				case 2: return m02;
				case 3: return m03;
				case 4: return m10;
				case 5: return m11;
				case 6: return m12;
				case 7: return m13;
				case 8: return m20;
				case 9: return m21;
				case 10: return m22;
				case 11: return m23;
				case 12: return m30;
				case 13: return m31;
				case 14: return m32;
				case 15: return m33;
				}
				throw new IndexOutOfRangeException();
			}
			set
			{
				// Setting with an index beyond 15 is ignored here, while Unity throws
				// IndexOutOfRangeException.
				switch (row * 4 + col)
				{
				case 0: m00 = value; break;
				case 1: m01 = value; break;
				case 2: m02 = value; break;
				case 3: m03 = value; break;
				case 4: m10 = value; break;
				case 5: m11 = value; break;
				case 6: m12 = value; break;
				case 7: m13 = value; break;
				case 8: m20 = value; break;
				case 9: m21 = value; break;
				case 10: m22 = value; break;
				case 11: m23 = value; break;
				case 12: m30 = value; break;
				case 13: m31 = value; break;
				case 14: m32 = value; break;
				case 15: m33 = value; break;
				}
			}
		}

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 r = new Matrix4x4();
				r[0, 0] = r[1, 1] = r[2, 2] = r[3, 3] = 1f;
				return r;
			}
		}

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 c0 = q * new Vector3(s.x, 0f, 0f), c1 = q * new Vector3(0f, s.y, 0f), c2 = q * new Vector3(0f, 0f, s.z);
			Matrix4x4 r = identity;
			for (int i = 0; i < 3; i++)
			{
				r[i, 0] = c0[i];
				r[i, 1] = c1[i];
				r[i, 2] = c2[i];
				r[i, 3] = pos[i];
			}
			return r;
		}

		/// <summary>
		/// OpenGL style projection, as Unity's camera.projectionMatrix (camera space looks along -z).
		/// </summary>
		public static Matrix4x4 Perspective(float fov, float aspect, float near, float far)
		{
			float f = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f);
			Matrix4x4 r = new Matrix4x4();
			r[0, 0] = f / aspect;
			r[1, 1] = f;
			r[2, 2] = (far + near) / (near - far);
			r[2, 3] = 2f * far * near / (near - far);
			r[3, 2] = -1f;
			return r;
		}

		public Vector3 MultiplyPoint(Vector3 v)
		{
			float w = this[3, 0] * v.x + this[3, 1] * v.y + this[3, 2] * v.z + this[3, 3];
			return MultiplyPoint3x4(v) / w;
		}

		public Vector3 MultiplyPoint3x4(Vector3 v)
		{
			return new Vector3(
				this[0, 0] * v.x + this[0, 1] * v.y + this[0, 2] * v.z + this[0, 3],
				this[1, 0] * v.x + this[1, 1] * v.y + this[1, 2] * v.z + this[1, 3],
				this[2, 0] * v.x + this[2, 1] * v.y + this[2, 2] * v.z + this[2, 3]);
		}

		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(
				this[0, 0] * v.x + this[0, 1] * v.y + this[0, 2] * v.z,
				this[1, 0] * v.x + this[1, 1] * v.y + this[1, 2] * v.z,
				this[2, 0] * v.x + this[2, 1] * v.y + this[2, 2] * v.z);
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
				{
					float s = 0f;
					for (int k = 0; k < 4; k++)
						s += a[i, k] * b[k, j];
					r[i, j] = s;
				}
			return r;
		}

		public static Vector4 operator *(Matrix4x4 a, Vector4 v)
		{
			Vector4 r = new Vector4();
			for (int i = 0; i < 4; i++)
				r[i] = a[i, 0] * v.x + a[i, 1] * v.y + a[i, 2] * v.z + a[i, 3] * v.w;
			return r;
		}

		/// <summary>
		/// Gauss-Jordan inverse; the zero matrix when singular.
		/// </summary>
		public Matrix4x4 inverse
		{
			get
			{
				double[,] a = new double[4, 8];
				for (int i = 0; i < 4; i++)
				{
					for (int j = 0; j < 4; j++)
						a[i, j] = this[i, j];
					a[i, i + 4] = 1.0;
				}
				for (int c = 0; c < 4; c++)
				{
					int p = c;
					for (int r = c + 1; r < 4; r++)
						if (Math.Abs(a[r, c]) > Math.Abs(a[p, c]))
							p = r;
					if (Math.Abs(a[p, c]) < 1e-12)
						return new Matrix4x4();
					for (int j = 0; j < 8; j++)
					{
						double t = a[c, j]; a[c, j] = a[p, j]; a[p, j] = t;
					}
					double d = a[c, c];
					for (int j = 0; j < 8; j++)
						a[c, j] /= d;
					for (int r = 0; r < 4; r++)
						if (r != c && a[r, c] != 0.0)
						{
							double f = a[r, c];
							for (int j = 0; j < 8; j++)
								a[r, j] -= f * a[c, j];
						}
				}
				Matrix4x4 res = new Matrix4x4();
				for (int i = 0; i < 4; i++)
					for (int j = 0; j < 4; j++)
						res[i, j] = (float)a[i, j + 4];
				return res;
			}
		}
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public float this[int i]
		{
			// Any index other than 0, 1 or 2 reads or writes w here, where Unity throws
			// IndexOutOfRangeException.
			get { return i == 0 ? x : (i == 1 ? y : (i == 2 ? z : w)); }
			set { if (i == 0) x = value; else if (i == 1) y = value; else if (i == 2) z = value; else w = value; }
		}
	}
}
