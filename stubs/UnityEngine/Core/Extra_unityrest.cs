// Stand-in for UnityEngine (core value types): the Vector2 to Vector4 conversion the engine has, for material vectors.
namespace UnityEngine
{
    public partial struct Vector4
    {
        public static implicit operator Vector4(Vector2 v) { return new Vector4(v.x, v.y, 0f, 0f); }
    }
}
