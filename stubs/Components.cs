// Stand-in for Unity's built-in components: physics queries over collider boxes (no simulation), renderers, camera, audio, particles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints { FreezeRotation = 112 }

    public class Collider : Component
    {
        [SerializeField] bool enabledFlag = true;
        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        public bool isTrigger;
        /// <summary>
        /// The box is centred on the object and sized by its world scale, whatever the collider's
        /// shape, centre or rotation. Unity gives the world box of the actual collider.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true, isKinematic;
        public RigidbodyConstraints constraints;
        /// <summary>
        /// Velocity changes at once by force times deltaTime and ignores mass. In Unity the default
        /// force mode divides by mass and the force takes effect in the next physics step.
        /// </summary>
        public void AddForce(Vector3 force) { velocity = velocity + force * Time.deltaTime; }
        /// <summary>
        /// The position is ignored, so no torque results; Unity also turns the body when the point
        /// is off its centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force); }
        public void AddTorque(Vector3 torque) { angularVelocity = angularVelocity + torque * Time.deltaTime; }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    /// <summary>Queries only: every enabled collider of an active object is a box; nothing moves by itself.</summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) { return Linecast(start, end, out hitInfo, DefaultRaycastLayers); }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            return Cast(start, end - start, 1f, out hitInfo, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity); }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            Vector3 d = direction.normalized;
            return Cast(origin, d, maxDistance, out hitInfo, DefaultRaycastLayers);
        }

        /// <summary>Nearest box entered along origin + t*dir for t in [0, maxT]; a box holding the origin is not hit, as in Unity.</summary>
        static bool Cast(Vector3 origin, Vector3 dir, float maxT, out RaycastHit hitInfo, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (Collider c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                float tMin = 0f, tMax = maxT;
                bool inside = true, miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = Axis(origin, i), d = Axis(dir, i), lo = Axis(b.min, i), hi = Axis(b.max, i);
                    if (o < lo || o > hi) inside = false;
                    if (Math.Abs(d) < 1e-9f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    tMin = Math.Max(tMin, Math.Min(t1, t2));
                    tMax = Math.Min(tMax, Math.Max(t1, t2));
                    miss = tMin > tMax;
                }
                if (miss || inside || tMin >= best) continue;
                best = tMin;
                hitInfo.collider = c;
                hitInfo.point = origin + dir * tMin;
            }
            return hitInfo.collider != null;
        }

        static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders(DefaultRaycastLayers).Where(c =>
            {
                Bounds b = c.bounds;
                Vector3 closest = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
                return Vector3.Distance(closest, position) <= radius;
            }).ToArray();
        }

        /// <summary>
        /// Does nothing here. In Unity the pair stops colliding, but this stub simulates nothing.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2) { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material() { }
        public Material(Material source) { foreach (var pair in source.colors) colors[pair.Key] = pair.Value; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : name == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f); }
    }

    public class Renderer : Component
    {
        [SerializeField] bool enabledFlag = true;
        [SerializeField] Material[] sharedMaterials = { new Material() };
        bool instanced;
        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        public Rendering.ShadowCastingMode shadowCastingMode;
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        /// <summary>As Unity: the first read gives this renderer its own copies of the shared materials.</summary>
        public Material[] materials
        {
            get
            {
                if (!instanced) { sharedMaterials = sharedMaterials.Select(m => new Material(m)).ToArray(); instanced = true; }
                return sharedMaterials;
            }
        }

        public Material material { get { return materials[0]; } }
    }

    public class TrailRenderer : Renderer { }
    public class Skybox : Behaviour { }
    public class AudioListener : Behaviour { }
    public class Canvas : Behaviour { }
    public class Light : Behaviour { public float intensity = 1f; }
    public class Animator : Behaviour { public float speed = 1f; }
    public class CanvasGroup : Component { public float alpha = 1f; }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Gives the first enabled camera in object order, whatever its tag; Unity's Camera.main
        /// looks only for a camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); } }

        public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }

        /// <summary>An orthographic view along +z, 10 units high, centred on the camera.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 offset = new Vector3((position.x / Screen.width - 0.5f) * 10f * aspect, (position.y / Screen.height - 0.5f) * 10f, 0f);
            return new Ray(transform.position + offset, Vector3.forward);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, time;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play needs no clip and only sets flags. isPlaying stays true until Stop, while in Unity
        /// it turns false when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; time = 0f; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public float duration, rateOverTime, rateOverDistance;
        public void Play() { isPlaying = true; isPaused = false; }
        public void Stop() { isPlaying = false; isPaused = false; }
        public void Pause() { isPlaying = false; isPaused = true; }
        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve { constant = constant }; }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float duration { get { return system.duration; } set { system.duration = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve rateOverTime { get { return system.rateOverTime; } set { system.rateOverTime = value.constant; } }
            public MinMaxCurve rateOverDistance { get { return system.rateOverDistance; } set { system.rateOverDistance = value.constant; } }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off }
}
