// Stand-in for Unity's textures, fonts, camera, colliders, physics queries and input on a console: no drawing,
// no window; the one finger and the keys are the console player's. Textures keep their bytes; a PNG is encoded by
// the BigGustave package.
using System;
using System.Linq;
using BigGustave;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
    }

    /// <summary>Base of textures: a size.</summary>
    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public int width
        {
            get { return m_Width; }
        }

        public int height
        {
            get { return m_Height; }
        }
    }

    /// <summary>A texture that keeps its pixel data as bytes (raw RGBA or the encoded image it was loaded from).</summary>
    public sealed class Texture2D : Texture
    {
        private TextureFormat m_Format;
        private byte[] m_Raw;
        private byte[] m_Encoded;

        private Texture2D() : this(2, 2)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            m_Format = textureFormat;
            m_Raw = new byte[Math.Max(0, width * height * 4)];
        }

        public TextureFormat format
        {
            get { return m_Format; }
        }

        public byte[] GetRawTextureData()
        {
            return (byte[])m_Raw.Clone();
        }

        public void LoadRawTextureData(byte[] data)
        {
            m_Raw = (byte[])data.Clone();
            m_Encoded = null;
        }

        /// <summary>Takes image file bytes (PNG/JPG); the size is read from a PNG header, else kept.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            m_Encoded = (byte[])data.Clone();
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
            {
                m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return true;
        }

        /// <summary>The image file bytes it was loaded from, else a PNG of its raw data (RGBA32, as the game's textures are) made by BigGustave.</summary>
        public byte[] EncodeToPNG()
        {
            if (m_Encoded != null) return (byte[])m_Encoded.Clone();
            PngBuilder png = PngBuilder.Create(m_Width, m_Height, true);
            for (int p = 0; p < m_Width * m_Height && p * 4 + 3 < m_Raw.Length; p++)
            {
                int i = p * 4;
                png.SetPixel(new Pixel(m_Raw[i], m_Raw[i + 1], m_Raw[i + 2], m_Raw[i + 3], false), p % m_Width, p / m_Width);
            }
            return png.Save();
        }

        public void Apply()
        {
        }
    }

    public sealed class Font : Object
    {
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Transform transform
        {
            get { return m_Collider != null ? m_Collider.transform : null; }
        }
    }

    /// <summary>Base of colliders: a box in world space.</summary>
    public class Collider : Component
    {
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    /// <summary>A box collider: center and size in local space, bounds in world space (scale applied, rotation ignored).</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
                return new Bounds(transform.TransformPoint(center), s);
            }
        }
    }

    /// <summary>Physics queries: there are no physics bodies; a ray hits the active box colliders.</summary>
    public sealed class Physics
    {
        /// <summary>A hit for each active BoxCollider whose bounds the ray passes through (no length limit).</summary>
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return Object.FindObjectsOfType<BoxCollider>().Where(c => Crosses(ray, c.bounds)).Select(c => new RaycastHit { m_Collider = c }).ToArray();
        }

        /// <summary>Whether the ray meets the box: the distances along it at which it is inside each axis' slab overlap.</summary>
        private static bool Crosses(Ray ray, Bounds bounds)
        {
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { bounds.min.x, bounds.min.y, bounds.min.z };
            float[] max = { bounds.max.x, bounds.max.y, bounds.max.z };
            float near = 0f;
            float far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                if (direction[axis] == 0f)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis]) return false;
                    continue;
                }
                float t1 = (min[axis] - origin[axis]) / direction[axis];
                float t2 = (max[axis] - origin[axis]) / direction[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far;
        }
    }

    /// <summary>
    /// A camera: orthographic (NGUI's kind), looking down +z from its position, over the fixed Screen size.
    /// Screen points map to world points through orthographicSize (half the view height).
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 1f;

        public float nearClipPlane { get; set; } = -2f;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = orthographicSize * 2f / Screen.height;
            Vector3 local = new Vector3((position.x - Screen.width * 0.5f) * unitsPerPixel, (position.y - Screen.height * 0.5f) * unitsPerPixel, position.z);
            return transform.TransformPoint(local);
        }

        /// <summary>The screen point (z kept) that ScreenToWorldPoint takes back to this world point.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float unitsPerPixel = orthographicSize * 2f / Screen.height;
            Vector3 local = transform.InverseTransformPoint(position);
            return new Vector3(local.x / unitsPerPixel + Screen.width * 0.5f, local.y / unitsPerPixel + Screen.height * 0.5f, local.z);
        }

        /// <summary>A ray from the screen point's world position along the camera's forward.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
            return new Ray(origin, transform.forward);
        }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    /// <summary>
    /// Input on a console: no mouse buttons; a key is down for one frame when the player presses it, and the player's
    /// one finger is down on the frames it holds it.
    /// </summary>
    public sealed class Input
    {
        private static KeyCode s_KeyDown;
        private static int s_KeyDownFrame = -1;
        private static Touch s_Touch;
        private static int s_TouchFrame = -1;

        /// <summary>Not Unity's API: the player's `key` command. GetKeyDown(key) is true for the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            s_KeyDown = key;
            s_KeyDownFrame = Time.frameCount + 1;
        }

        /// <summary>
        /// Not Unity's API: the player's finger is on that screen point for the next frame: Began when it was not down
        /// this frame, else Stationary or Moved.
        /// </summary>
        public static void HoldTouch(Vector2 position)
        {
            TouchPhase phase = touchCount == 0 || s_Touch.phase == TouchPhase.Ended ? TouchPhase.Began
                : Vector2.Distance(position, s_Touch.position) == 0f ? TouchPhase.Stationary : TouchPhase.Moved;
            s_Touch = new Touch { position = position, phase = phase };
            s_TouchFrame = Time.frameCount + 1;
        }

        /// <summary>Not Unity's API: a finger held this frame is lifted where it is: Ended for the next frame.</summary>
        public static void LiftTouch()
        {
            if (touchCount == 0 || s_Touch.phase == TouchPhase.Ended) return;
            s_Touch.phase = TouchPhase.Ended;
            s_TouchFrame = Time.frameCount + 1;
        }

        public static int touchCount
        {
            get { return Time.frameCount == s_TouchFrame ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0) throw new ArgumentException("Index out of bounds.");
            return s_Touch;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key == s_KeyDown && Time.frameCount == s_KeyDownFrame;
        }
    }
}
