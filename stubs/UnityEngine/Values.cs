// Stand-in for Unity's value types: Vector2, Vector3, Quaternion, Rect, Color.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Vector2, this stub defines no arithmetic or == operators, so two vectors
    /// cannot be added or compared directly.
    /// </summary>
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public float xMax => x + width;
        public float yMax => y + height;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }
}

namespace UnityEngine
{
    public struct Vector4
    {
        public float x, y, z, w;
    }

    public struct Color32
    {
        public byte r, g, b, a;
    }

    public struct Bounds
    {
        public Vector3 center, extents;
    }
}
