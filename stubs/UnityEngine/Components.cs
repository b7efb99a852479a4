// Stand-in of the UnityEngine engine: the camera, 2D physics data, rendering data and the UI types
// that the scripts in src/ call. Nothing is drawn and no collision is detected: the host reports
// contacts.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera looking down z.
    /// </summary>
    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public float orthographicSize = 5;
        public int pixelWidth = 1080;
        public int pixelHeight = 1920;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfWidth = orthographicSize * pixelWidth / pixelHeight;
            return transform.position + new Vector3((position.x * 2 - 1) * halfWidth, (position.y * 2 - 1) * orthographicSize, position.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
    }

    /// <summary>
    /// A body that isn't kinematic falls under Physics2D.gravity and moves by its velocity.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;

        internal void Move(float deltaTime)
        {
            if (!isKinematic)
            {
                velocity = velocity + Physics2D.gravity * deltaTime;
                transform.position = transform.position + (Vector3)(velocity * deltaTime);
            }
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class Material : Object
    {
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector2[] uv;
        public Color32[] colors32;
        public int[] triangles;

        public void MarkDynamic()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    /// <summary>
    /// Counts the particles emitted.
    /// </summary>
    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public int particleCount;

        public void Emit(int count)
        {
            particleCount += count;
        }
    }

    /// <summary>
    /// Remembers the state last played.
    /// </summary>
    public class Animator : Behaviour
    {
        public string state;

        public void Play(string stateName)
        {
            state = stateName;
        }
    }

    public class HideInInspectorAttribute : Attribute
    {
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// For an overlay canvas (no camera) world units are screen pixels.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Slider : Behaviour
    {
    }
}
