/*
 * Base for objects that move by casting rays from their box collider rather than through the
 * physics engine: the heroes' Controller2D and the passenger platforms. Start caches the
 * BoxCollider2D and spreads the rays along its sides, at most maxRaySpacing apart with one at
 * each end. UpdateRaycastOrigins puts the four corners a skin width inside the collider, so rays
 * start just inside it and still find what touches its edge. collisionMask holds the layers the
 * object moves against and is set per object in the scene.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class RaycastController : MonoBehaviour
{
    public LayerMask collisionMask;

    /// <summary>
    /// How far inside the collider the rays start; a ray that hits at this distance means the edge
    /// already touches.
    /// </summary>
    public const float skinWidth = .015f;
    const float maxRaySpacing = .1f;

    [HideInInspector] public int horizontalRayCount;
    [HideInInspector] public int verticalRayCount;
    [HideInInspector] public float horizontalRaySpacing;
    [HideInInspector] public float verticalRaySpacing;

    protected BoxCollider2D boxCollider;
    public RaycastOrigins raycastOrigins;

    public virtual void Start()
    {
        boxCollider = GetComponent<BoxCollider2D>();
        CalculateRaySpacing();
    }

    /// <summary>
    /// Moves the origins to the collider's current corners; call it before casting each frame.
    /// </summary>
    public void UpdateRaycastOrigins()
    {
        Bounds bounds = boxCollider.bounds;
        float left = bounds.min.x + skinWidth;
        float right = bounds.max.x - skinWidth;
        float bottom = bounds.min.y + skinWidth;
        float top = bounds.max.y - skinWidth;

        raycastOrigins.bottomLeft = new Vector2(left, bottom);
        raycastOrigins.bottomRight = new Vector2(right, bottom);
        raycastOrigins.topLeft = new Vector2(left, top);
        raycastOrigins.topRight = new Vector2(right, top);
    }

    void CalculateRaySpacing()
    {
        Bounds bounds = boxCollider.bounds;
        float width = bounds.size.x - skinWidth * 2;
        float height = bounds.size.y - skinWidth * 2;

        // Horizontal rays run up the sides and vertical rays along the top and bottom; a collider
        // 0.8 high gets 9 rays about 0.096 apart on each side.
        horizontalRayCount = Mathf.Max(2, Mathf.FloorToInt(height / maxRaySpacing) + 2);
        verticalRayCount = Mathf.Max(2, Mathf.FloorToInt(width / maxRaySpacing) + 2);

        horizontalRaySpacing = height / (horizontalRayCount - 1);
        verticalRaySpacing = width / (verticalRayCount - 1);
    }

    public struct RaycastOrigins
    {
        public Vector2 topLeft, topRight;
        public Vector2 bottomLeft, bottomRight;
    }
}
