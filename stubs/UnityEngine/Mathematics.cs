// Stand-in for Unity.Mathematics (package com.unity.mathematics): float3 and quaternion, same memory layout.
#pragma warning disable CS8981 // lower-case type names, as in Unity.Mathematics
namespace Unity.Mathematics
{
    public struct float3
    {
        public float x;
        public float y;
        public float z;
    }

    /// <summary>Unity's quaternion holds a float4 value (x, y, z, w); same 16 bytes.</summary>
    public struct quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }
}
