// Stand-in for the engine's orthographic camera, rays and box colliders.
using System;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	/// <summary>An orthographic camera looking along +z, orthographicSize world units from the screen's middle to its top.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 6f;
		public int pixelWidth = 640;
		public int pixelHeight = 960;

		/// <summary>Screen pixels (origin bottom left) to world space; z is the distance in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unit = 2 * orthographicSize / pixelHeight;
			Vector3 eye = transform.TransformPoint(Vector3.zero);
			return new Vector3(eye.x + (position.x - pixelWidth / 2f) * unit, eye.y + (position.y - pixelHeight / 2f) * unit, eye.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float unit = 2 * orthographicSize / pixelHeight;
			Vector3 eye = transform.TransformPoint(Vector3.zero);
			return new Vector3((position.x - eye.x) / unit + pixelWidth / 2f, (position.y - eye.y) / unit + pixelHeight / 2f, position.z - eye.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), Vector3.forward);
		}
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;

		/// <summary>Hits only while enabled and active; a ray that starts inside the collider hits it at distance 0.</summary>
		public abstract bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!enabled || !gameObject.activeInHierarchy) return false;
			Vector3 a = transform.TransformPoint(center - size * 0.5f);
			Vector3 b = transform.TransformPoint(center + size * 0.5f);
			float near = 0, far = maxDistance;
			float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] low = { Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z) };
			float[] high = { Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z) };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(direction[i]) < 1e-6f)
				{
					if (origin[i] < low[i] || origin[i] > high[i]) return false;
					continue;
				}
				float t1 = (low[i] - origin[i]) / direction[i];
				float t2 = (high[i] - origin[i]) / direction[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return false;
			}
			hitInfo.collider = this;
			hitInfo.distance = near;
			return true;
		}
	}

	public static class Physics
	{
		/// <summary>The nearest collider the ray hits.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				RaycastHit hit;
				if (c.Raycast(ray, out hit, float.MaxValue) && (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}
	}
}
