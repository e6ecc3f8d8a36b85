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

    protected override Vector3 Land(Vector3 velocity)
    {
        grounded = false;
        if (velocity.y > 0)
        {
            return velocity;
        }

        // Reaches this frame's fall plus two skins, so a wheel resting on the ground still finds it.
        float rayLength = -velocity.y + skinWidth * 2;
        Vector2[] corners = { raycastOrigins.bottomLeft, raycastOrigins.bottomRight };

        foreach (Vector2 corner in corners)
        {
            RaycastHit2D hit = Physics2D.Raycast(corner, Vector2.down, rayLength, LayerMask.GetMask("Ground"));

            if (hit)
            {
                grounded = true;
                // The origins sit a skin inside the collider, so dropping by distance less skin
                // puts the collider's bottom on the ground.
                velocity.y = Mathf.Max(velocity.y, -(hit.distance - skinWidth));
            }
        }
        return velocity;
    }
}
