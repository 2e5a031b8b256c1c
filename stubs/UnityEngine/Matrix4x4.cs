// Part of the plain Unity engine stand-in: 4x4 matrices (column vectors, mRC = row R, column C).
using System;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		public float this[int row, int column]
		{
			get
			{
				if ((uint)row > 3 || (uint)column > 3) throw new IndexOutOfRangeException("Invalid matrix index");
				switch (row * 4 + column)
				{
					case 0: return m00; case 1: return m01; case 2: return m02; case 3: return m03;
					case 4: return m10; case 5: return m11; case 6: return m12; case 7: return m13;
					case 8: return m20; case 9: return m21; case 10: return m22; case 11: return m23;
					case 12: return m30; case 13: return m31; case 14: return m32; case 15: return m33;
				}
				throw new IndexOutOfRangeException("Invalid matrix index");
			}
			set
			{
				if ((uint)row > 3 || (uint)column > 3) throw new IndexOutOfRangeException("Invalid matrix index");
				switch (row * 4 + column)
				{
					case 0: m00 = value; break; case 1: m01 = value; break; case 2: m02 = value; break; case 3: m03 = value; break;
					case 4: m10 = value; break; case 5: m11 = value; break; case 6: m12 = value; break; case 7: m13 = value; break;
					case 8: m20 = value; break; case 9: m21 = value; break; case 10: m22 = value; break; case 11: m23 = value; break;
					case 12: m30 = value; break; case 13: m31 = value; break; case 14: m32 = value; break; case 15: m33 = value; break;
				}
			}
		}

		public static Matrix4x4 zero => new Matrix4x4();
		public static Matrix4x4 identity => new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

		public static Matrix4x4 Scale(Vector3 s) => new Matrix4x4 { m00 = s.x, m11 = s.y, m22 = s.z, m33 = 1f };

		public static Matrix4x4 Rotate(Quaternion q)
		{
			float x = q.x, y = q.y, z = q.z, w = q.w;
			Matrix4x4 m = identity;
			m.m00 = 1f - 2f * (y * y + z * z); m.m01 = 2f * (x * y - z * w); m.m02 = 2f * (x * z + y * w);
			m.m10 = 2f * (x * y + z * w); m.m11 = 1f - 2f * (x * x + z * z); m.m12 = 2f * (y * z - x * w);
			m.m20 = 2f * (x * z - y * w); m.m21 = 2f * (y * z + x * w); m.m22 = 1f - 2f * (x * x + y * y);
			return m;
		}

		// Scale first, then rotate, then translate.
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Matrix4x4 m = Rotate(q);
			m.m00 *= s.x; m.m10 *= s.x; m.m20 *= s.x;
			m.m01 *= s.y; m.m11 *= s.y; m.m21 *= s.y;
			m.m02 *= s.z; m.m12 *= s.z; m.m22 *= s.z;
			m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
			return m;
		}

		// OpenGL-style projection: camera looks along -z, clip z in -w..w.
		public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
		{
			float f = 1f / MathF.Tan(fov * MathF.PI / 360f);
			float nf = 1f / (zNear - zFar);
			return new Matrix4x4
			{
				m00 = f / aspect,
				m11 = f,
				m22 = (zFar + zNear) * nf,
				m23 = 2f * zFar * zNear * nf,
				m32 = -1f,
			};
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
			return r;
		}

		public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
			m00 * p.x + m01 * p.y + m02 * p.z + m03,
			m10 * p.x + m11 * p.y + m12 * p.z + m13,
			m20 * p.x + m21 * p.y + m22 * p.z + m23);

		public Vector4 GetRow(int i) => new Vector4(this[i, 0], this[i, 1], this[i, 2], this[i, 3]);

		// General inverse by cofactors (2x2 sub-determinants); zero if singular.
		public Matrix4x4 inverse
		{
			get
			{
				float s0 = m00 * m11 - m10 * m01, s1 = m00 * m12 - m10 * m02, s2 = m00 * m13 - m10 * m03;
				float s3 = m01 * m12 - m11 * m02, s4 = m01 * m13 - m11 * m03, s5 = m02 * m13 - m12 * m03;
				float c5 = m22 * m33 - m32 * m23, c4 = m21 * m33 - m31 * m23, c3 = m21 * m32 - m31 * m22;
				float c2 = m20 * m33 - m30 * m23, c1 = m20 * m32 - m30 * m22, c0 = m20 * m31 - m30 * m21;
				float det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
				if (det == 0f) return zero;
				float k = 1f / det;
				Matrix4x4 r;
				r.m00 = (m11 * c5 - m12 * c4 + m13 * c3) * k;
				r.m01 = (-m01 * c5 + m02 * c4 - m03 * c3) * k;
				r.m02 = (m31 * s5 - m32 * s4 + m33 * s3) * k;
				r.m03 = (-m21 * s5 + m22 * s4 - m23 * s3) * k;
				r.m10 = (-m10 * c5 + m12 * c2 - m13 * c1) * k;
				r.m11 = (m00 * c5 - m02 * c2 + m03 * c1) * k;
				r.m12 = (-m30 * s5 + m32 * s2 - m33 * s1) * k;
				r.m13 = (m20 * s5 - m22 * s2 + m23 * s1) * k;
				r.m20 = (m10 * c4 - m11 * c2 + m13 * c0) * k;
				r.m21 = (-m00 * c4 + m01 * c2 - m03 * c0) * k;
				r.m22 = (m30 * s4 - m31 * s2 + m33 * s0) * k;
				r.m23 = (-m20 * s4 + m21 * s2 - m23 * s0) * k;
				r.m30 = (-m10 * c3 + m11 * c1 - m12 * c0) * k;
				r.m31 = (m00 * c3 - m01 * c1 + m02 * c0) * k;
				r.m32 = (-m30 * s3 + m31 * s1 - m32 * s0) * k;
				r.m33 = (m20 * s3 - m21 * s1 + m22 * s0) * k;
				return r;
			}
		}
	}
}
