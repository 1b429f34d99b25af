// Stand-in for UnityEngine's Collision2D, ContactPoint2D, RaycastHit2D and LayerMask: plain 2D physics results written from the game's callers.
using System;

namespace UnityEngine
{
    // What a collision message tells one side about the other side.
    public class Collision2D
    {
        internal Collision2D(Collider2D collider, Rigidbody2D rigidbody, ContactPoint2D[] contacts)
        {
            this.collider = collider;
            this.rigidbody = rigidbody;
            this.contacts = contacts;
        }

        public Collider2D collider { get; }
        public Rigidbody2D rigidbody { get; }
        public ContactPoint2D[] contacts { get; }
    }

    public struct ContactPoint2D
    {
        internal ContactPoint2D(Vector2 normal) { this.normal = normal; }

        // The other collider's surface normal, pointing towards the body that receives the message.
        public Vector2 normal { get; }
    }

    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider, float distance, Vector2 point, Vector2 normal)
        {
            this.collider = collider;
            this.distance = distance;
            this.point = point;
            this.normal = normal;
        }

        public Collider2D collider { get; }
        public float distance { get; }
        public Vector2 point { get; }
        public Vector2 normal { get; }
    }

    public struct LayerMask
    {
        // The project's layers.
        static readonly string[] s_Names = new string[32];

        static LayerMask()
        {
            s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast"; s_Names[4] = "Water";
            s_Names[5] = "UI"; s_Names[8] = "Platforms"; s_Names[9] = "Lotus Leaves"; s_Names[10] = "InGameUI";
        }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < s_Names.Length; i++) if (s_Names[i] != null && s_Names[i] == layerName) return i;
            return -1;
        }
    }
}
