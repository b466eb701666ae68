// Stand-in for the Unity engine: box colliders and the ray and line casts against them.
using System;

namespace UnityEngine
{
    // An axis-aligned box centred on its object's world position; rotation is ignored.
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        // The nearest collider on a layer in the mask that the ray enters within its length; a box
        // holding the origin is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float nearest = float.PositiveInfinity;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                    continue;
                float t = Enter(origin, d, collider.transform.position, collider.size * 0.5f);
                if (t <= maxDistance && t < nearest)
                {
                    nearest = t;
                    hitInfo = new RaycastHit { collider = collider, point = origin + d * t };
                }
            }
            return !float.IsPositiveInfinity(nearest);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) =>
            Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);

        // Distance along the ray to where it enters the box, or infinity.
        static float Enter(Vector3 origin, Vector3 d, Vector3 centre, Vector3 half)
        {
            float[] o = { origin.x, origin.y, origin.z }, dir = { d.x, d.y, d.z };
            float[] lo = { centre.x - half.x, centre.y - half.y, centre.z - half.z };
            float[] hi = { centre.x + half.x, centre.y + half.y, centre.z + half.z };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                inside &= o[i] > lo[i] && o[i] < hi[i];
                if (Math.Abs(dir[i]) < 1e-7f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                        return float.PositiveInfinity;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (inside || far < near || far < 0)
                return float.PositiveInfinity;
            return Math.Max(near, 0);
        }
    }
}
