// Stand-in for Unity's physics and meshes (Collider, BoxCollider, MeshCollider, MeshFilter, Mesh, Rigidbody, Ray,
// RaycastHit, Physics): only the members that the game's scripts and its start call, written from those calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] points = new Vector3[0];
        internal Vector3 min, max;

        public Vector3[] vertices
        {
            get => (Vector3[])points.Clone();
            set
            {
                points = (Vector3[])value.Clone();
                min = points.Aggregate(points.FirstOrDefault(), Vector3.Min);
                max = points.Aggregate(points.FirstOrDefault(), Vector3.Max);
            }
        }

        /// <summary>
        /// Triangles are stored as given, with no check that each index names a vertex or that the
        /// count is a multiple of three, unlike Unity, which rejects a triangle array holding an
        /// out-of-range index; raycasts here read only whole groups of three.
        /// </summary>
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; }

        /// <summary>Normals only feed a renderer, and the stand-in has none.</summary>
        public void RecalculateNormals()
        {
        }

        internal Vector3[] localPoints => points;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The world box around the collider.</summary>
        public Bounds bounds
        {
            get
            {
                GetLocalBox(out Vector3 lo, out Vector3 hi);
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int corner = 0; corner < 8; corner++)
                {
                    Vector3 point = transform.TransformPoint(new Vector3((corner & 1) == 0 ? lo.x : hi.x, (corner & 2) == 0 ? lo.y : hi.y, (corner & 4) == 0 ? lo.z : hi.z));
                    min = Vector3.Min(min, point);
                    max = Vector3.Max(max, point);
                }
                return Bounds.Enclosing(min, max);
            }
        }

        internal abstract void GetLocalBox(out Vector3 min, out Vector3 max);

        /// <summary>The distance along a unit world direction to where the ray first enters the collider.</summary>
        internal bool Raycast(Vector3 origin, Vector3 direction, out float distance)
        {
            Vector3 localOrigin = transform.InverseTransformPoint(origin), localDirection = transform.InverseTransformVector(direction);
            GetLocalBox(out Vector3 lo, out Vector3 hi);
            distance = 0;
            return Slab(localOrigin, localDirection, lo, hi, out float enter, out float exit) && exit >= 0 && LocalRaycast(localOrigin, localDirection, enter, out distance);
        }

        /// <summary>Along the local ray, where it enters and leaves the box, or false when it misses.</summary>
        internal static bool Slab(Vector3 origin, Vector3 direction, Vector3 lo, Vector3 hi, out float enter, out float exit)
        {
            enter = float.NegativeInfinity;
            exit = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(direction[axis]) < 1e-9f)
                {
                    if (origin[axis] < lo[axis] || origin[axis] > hi[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float a = (lo[axis] - origin[axis]) / direction[axis], b = (hi[axis] - origin[axis]) / direction[axis];
                enter = Math.Max(enter, Math.Min(a, b));
                exit = Math.Min(exit, Math.Max(a, b));
            }
            return enter <= exit;
        }

        internal abstract bool LocalRaycast(Vector3 origin, Vector3 direction, float enter, out float distance);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal override void GetLocalBox(out Vector3 min, out Vector3 max)
        {
            min = center - size * 0.5f;
            max = center + size * 0.5f;
        }

        /// <summary>A ray that starts inside the box does not hit it.</summary>
        internal override bool LocalRaycast(Vector3 origin, Vector3 direction, float enter, out float distance)
        {
            distance = enter;
            return enter >= 0;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override void GetLocalBox(out Vector3 min, out Vector3 max)
        {
            min = sharedMesh?.min ?? new Vector3();
            max = sharedMesh?.max ?? new Vector3();
        }

        /// <summary>The nearest triangle hit, from either side; a collapsed triangle has no face.</summary>
        internal override bool LocalRaycast(Vector3 origin, Vector3 direction, float enter, out float distance)
        {
            distance = float.PositiveInfinity;
            if (sharedMesh == null)
            {
                return false;
            }
            Vector3[] points = sharedMesh.localPoints;
            int[] triangles = sharedMesh.triangles;
            // Each triangle is hit from both faces, unlike Unity, whose raycasts by default pass
            // through the back face of a mesh collider's triangle.
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 a = points[triangles[i]], edge1 = points[triangles[i + 1]] - a, edge2 = points[triangles[i + 2]] - a;
                Vector3 p = Vector3.Cross(direction, edge2);
                float determinant = Vector3.Dot(edge1, p);
                if (Math.Abs(determinant) < 1e-9f)
                {
                    continue;
                }
                Vector3 s = origin - a, q = Vector3.Cross(s, edge1);
                float u = Vector3.Dot(s, p) / determinant, v = Vector3.Dot(direction, q) / determinant, t = Vector3.Dot(edge2, q) / determinant;
                if (u >= 0 && v >= 0 && u + v <= 1 && t >= 0 && t < distance)
                {
                    distance = t;
                }
            }
            return distance < float.PositiveInfinity;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool detectCollisions = true;
    }

    public struct Ray
    {
        internal Vector3 origin;
        internal Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        const float Gravity = -9.81f;
        static readonly HashSet<long> ignoredPairs = new HashSet<long>();
        static HashSet<long> touching = new HashSet<long>();

        public static bool Raycast(Vector3 origin, Vector3 direction) => Raycast(origin, direction, float.PositiveInfinity);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Nearest(origin, direction, maxDistance, null, out _) != null;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            Collider hit = Nearest(ray.origin, ray.direction, maxDistance, null, out _);
            hitInfo = new RaycastHit { transform = hit?.transform };
            return hit != null;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2) => ignoredPairs.Add(Pair(collider1, collider2));

        /// <summary>Layers only tune the engine, and the stand-in has none.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
        }

        static long Pair(Collider a, Collider b) => ((long)Math.Min(a.id, b.id) << 32) | (uint)Math.Max(a.id, b.id);

        /// <summary>Enabled and live, and not on a body whose detectCollisions is false.</summary>
        static bool Active(Collider collider)
        {
            if (!collider.enabled || !collider.gameObject.live)
            {
                return false;
            }
            for (Transform t = collider.transform; t != null; t = t.parent)
            {
                Rigidbody body = t.GetComponent<Rigidbody>();
                if (body != null)
                {
                    return body.detectCollisions;
                }
            }
            return true;
        }

        /// <summary>The nearest active collider hit within maxDistance, triggers included, less those skipped.</summary>
        static Collider Nearest(Vector3 origin, Vector3 direction, float maxDistance, Func<Collider, bool> skip, out float distance)
        {
            Collider nearest = null;
            distance = maxDistance;
            direction = direction.normalized;
            foreach (Collider collider in Engine.Colliders())
            {
                if (Active(collider) && (skip == null || !skip(collider)) && collider.Raycast(origin, direction, out float d) && d <= distance)
                {
                    nearest = collider;
                    distance = d;
                }
            }
            return nearest;
        }

        internal static void Reset()
        {
            ignoredPairs.Clear();
            touching.Clear();
        }

        /// <summary>One physics step: bodies fall and move, land on what is under them, then triggers fire.</summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody body in Engine.Bodies())
            {
                if (body.isKinematic || !body.gameObject.live)
                {
                    continue;
                }
                Transform tran = body.transform;
                body.velocity.y += Gravity * dt;
                tran.position += body.velocity * dt;
                Collider own = body.GetComponent<Collider>();
                // Only a body that is falling or at rest is moved, and only upward onto ground
                // beneath it; side and ceiling contacts are never resolved, unlike Unity, which
                // pushes bodies out of colliders in any direction.
                if (!body.detectCollisions || own == null || !own.enabled || own.isTrigger || body.velocity.y > 0)
                {
                    continue;
                }
                // Rays from the middle of the body down to its bottom, at both sides and the centre, find the highest
                // surface under any part of it.
                Bounds box = own.bounds;
                float from = box.center.y, ground = float.NegativeInfinity;
                foreach (float x in new[] { box.min.x, box.center.x, box.max.x })
                {
                    Collider under = Nearest(new Vector3(x, from, box.center.z), -Vector3.up, from - box.min.y, c => c.isTrigger || c.transform.IsChildOf(tran) || ignoredPairs.Contains(Pair(own, c)), out float d);
                    if (under != null)
                    {
                        ground = Math.Max(ground, from - d);
                    }
                }
                if (ground > float.NegativeInfinity)
                {
                    tran.position += new Vector3(0, ground - box.min.y, 0);
                    body.velocity.y = 0;
                }
            }
            Triggers();
        }

        /// <summary>OnTriggerEnter goes to both objects when a trigger starts to overlap another collider.</summary>
        static void Triggers()
        {
            Collider[] active = Engine.Colliders().Where(Active).ToArray();
            Bounds[] boxes = active.Select(c => c.bounds).ToArray();
            var now = new HashSet<long>();
            for (int i = 0; i < active.Length; i++)
            {
                for (int j = 0; j < active.Length; j++)
                {
                    // Overlap is judged between world bounding boxes, no Rigidbody is needed on
                    // either object, and only OnTriggerEnter is sent, never OnTriggerStay or
                    // OnTriggerExit; Unity tests the collider shapes themselves, sends trigger
                    // messages only when one of the pair has a Rigidbody, and sends all three.
                    if (i != j && active[i].isTrigger && boxes[i].Intersects(boxes[j]) && now.Add(Pair(active[i], active[j])) && !touching.Contains(Pair(active[i], active[j])))
                    {
                        Engine.Send(active[i].gameObject, "OnTriggerEnter", active[j]);
                        Engine.Send(active[j].gameObject, "OnTriggerEnter", active[i]);
                    }
                }
            }
            touching = now;
        }
    }
}
