/*
 * The StoneWheel that Detonator4 drops and rolls. It moves and carries riders like StoneWheel, but
 * a fall ends on the Ground layer: rays from both bottom corners cut the downward step so the
 * wheel lands on top instead of sinking in. grounded is true while it stands there (within a skin
 * width) and false once both corners have rolled off the edge.
 */
using UnityEngine;

public class StoneWheel2 : StoneWheel
{
    public bool grounded;

    // The origins and position of the last frame the collider was on. The end of a ride switches
    // it off, which empties its bounds, so the landing rays then start from these, moved with it.
    RaycastOrigins lastOrigins;
    Vector3 lastPosition;

    protected override Vector3 Land(Vector3 velocity)
    {
        grounded = false;
        if (boxCollider.enabled)
        {
            lastOrigins = raycastOrigins;
            lastPosition = transform.position;
        }
        if (velocity.y > 0)
        {
            return velocity;
        }

        // The wheel is on the Ground layer itself (the hero stands on it), so a ray from inside it
        // would find the wheel; the rays start a skin below its bottom instead and reach this
        // frame's fall plus a skin further.
        float rayLength = -velocity.y + skinWidth;
        Vector2 shift = transform.position - lastPosition;
        Vector2[] corners = { lastOrigins.bottomLeft + shift, lastOrigins.bottomRight + shift };

        foreach (Vector2 corner in corners)
        {
            RaycastHit2D hit = Physics2D.Raycast(corner + Vector2.down * (skinWidth * 2), Vector2.down, rayLength, LayerMask.GetMask("Ground"));

            if (hit)
            {
                grounded = true;
                // Dropping by distance plus skin puts the collider's bottom on the ground; a ground
                // that already holds the ray's start is the one the wheel rests on.
                velocity.y = Mathf.Max(velocity.y, hit.distance > 0 ? -(hit.distance + skinWidth) : 0f);
            }
        }
        return velocity;
    }
}
