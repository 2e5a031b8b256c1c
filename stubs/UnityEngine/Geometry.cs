// Part of the plain Unity engine stand-in: rectangles, boxes, rays, planes and frustum tests.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Rect
	{
		private float _x, _y, _width, _height;

		public Rect(float x, float y, float width, float height) { _x = x; _y = y; _width = width; _height = height; }

		public float x { get => _x; set => _x = value; }
		public float y { get => _y; set => _y = value; }
		public float width { get => _width; set => _width = value; }
		public float height { get => _height; set => _height = value; }

		public float xMin => _x;
		public float yMin => _y;
		public float xMax => _x + _width;
		public float yMax => _y + _height;

		public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
		public bool Contains(Vector3 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;

		public override string ToString() => string.Format(CultureInfo.InvariantCulture,
			"(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", _x, _y, _width, _height);
	}

	public struct Bounds
	{
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
		public Vector3 extents => size * 0.5f;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
	}

	public struct Ray
	{
		private Vector3 _direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction.normalized; }

		public Vector3 origin { get; set; }
		public Vector3 direction { get => _direction; set => _direction = value.normalized; }

		public Vector3 GetPoint(float distance) => origin + _direction * distance;
	}

	// Points p with Dot(normal, p) + distance == 0; the normal side is positive.
	public struct Plane
	{
		private Vector3 _normal;

		public Plane(Vector3 inNormal, float d)
		{
			_normal = inNormal.normalized;
			distance = d;
		}

		public Vector3 normal { get => _normal; set => _normal = value; }
		public float distance { get; set; }

		public float GetDistanceToPoint(Vector3 p) => Vector3.Dot(_normal, p) + distance;
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
	}

	public static partial class GeometryUtility
	{
		// Gribb-Hartmann: planes from sums/differences of the last row with the others; normals point inward.
		public static Plane[] CalculateFrustumPlanes(Matrix4x4 m)
		{
			Vector4 r0 = m.GetRow(0), r1 = m.GetRow(1), r2 = m.GetRow(2), r3 = m.GetRow(3);
			return new[]
			{
				MakePlane(r3.x + r0.x, r3.y + r0.y, r3.z + r0.z, r3.w + r0.w), // left
				MakePlane(r3.x - r0.x, r3.y - r0.y, r3.z - r0.z, r3.w - r0.w), // right
				MakePlane(r3.x + r1.x, r3.y + r1.y, r3.z + r1.z, r3.w + r1.w), // bottom
				MakePlane(r3.x - r1.x, r3.y - r1.y, r3.z - r1.z, r3.w - r1.w), // top
				MakePlane(r3.x + r2.x, r3.y + r2.y, r3.z + r2.z, r3.w + r2.w), // near
				MakePlane(r3.x - r2.x, r3.y - r2.y, r3.z - r2.z, r3.w - r2.w), // far
			};
		}

		private static Plane MakePlane(float a, float b, float c, float d)
		{
			float len = MathF.Sqrt(a * a + b * b + c * c);
			if (len == 0f) return new Plane(Vector3.zero, d);
			return new Plane(new Vector3(a / len, b / len, c / len), d / len);
		}

		// False as soon as the box lies wholly behind one plane.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (Plane p in planes)
			{
				Vector3 n = p.normal;
				Vector3 corner = new Vector3(
					c.x + (n.x >= 0f ? e.x : -e.x),
					c.y + (n.y >= 0f ? e.y : -e.y),
					c.z + (n.z >= 0f ? e.z : -e.z));
				if (p.GetDistanceToPoint(corner) < 0f) return false;
			}
			return true;
		}
	}
}
