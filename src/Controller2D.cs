/*
 * Moves a hero (Fred or Barney) by casting rays against collisionMask, and keeps the state the
 * rest of the game reads from it. Move shortens each part of a displacement to the nearest hit and
 * records which sides touched in collisions. Bars (layer 11) hold from above only: a hero falls
 * onto them and stands, but passes through them going up or sideways, and a Barney whose head
 * reaches a bar's underside gets canHangBarney, hangPos and climbPosBarney. A Fred in the air
 * beside a wall whose top is within his reach gets canHang, holdPos, climbPos and isHandle. The
 * controller sets these flags but never clears them; Fred and Barney clear them when the jump is
 * released. The static lives, stars and death flag are shared with PlayerManager,
 * ControllerManager, Exit and Border: touching a "Star" adds a star, and the last heart or a
 * "DeadlyObject" costs a life once.
 */
using UnityEngine;

public class Controller2D : RaycastController
{
    public CollisionInfo collisions;

    /// <summary>
    /// Fred's ledge: holdPos pins him with his hands on the ledge's top and his side just inside
    /// the wall (grabGap inside a handle), climbPos stands him on top just past the edge. isHandle
    /// marks a BirdPlatform, which he may hang from but not climb.
    /// </summary>
    [HideInInspector] public bool canHang;
    [HideInInspector] public Vector3 holdPos;
    [HideInInspector] public Vector3 climbPos;
    [HideInInspector] public bool isHandle;

    /// <summary>
    /// Barney's bar: hangPos puts his head just under the bar, climbPosBarney stands him on its
    /// top (Barney climbs to its y).
    /// </summary>
    [HideInInspector] public bool canHangBarney;
    [HideInInspector] public Vector3 hangPos;
    [HideInInspector] public Vector3 climbPosBarney;

    /// <summary>
    /// PlayerManager loads lives and stars from the save at each scene start; SaveManager clears
    /// isDead.
    /// </summary>
    public static int lifeCount;
    public static int starCount;
    public static bool isDead;

    const int barLayer = 11;
    /// <summary>
    /// A ledge can be grabbed when its top is between Fred's middle and ledgeReach above his head,
    /// and its wall is within grabGap of his side. While he holds it, the top is handDepth below
    /// the top of his collider, so his collider still crosses the line just above the ledge, and
    /// his side is half a skin into a wall or grabGap into a handle.
    /// </summary>
    const float ledgeReach = .1f;
    const float grabGap = .05f;
    const float handDepth = .1f;

    /// <summary>
    /// Hearts seen at the last check; only a fall from above zero to zero kills, so a count left
    /// at zero from an earlier death does not.
    /// </summary>
    int lastHeartCount;

    public override void Start()
    {
        base.Start();
        lastHeartCount = PlayerManager.heartCount;
    }

    void Update()
    {
        // Fred and Barney take hearts away but only start the damage bounce while hearts remain,
        // so the last heart is noticed here.
        if (PlayerManager.heartCount <= 0 && lastHeartCount > 0)
        {
            Die();
        }
        lastHeartCount = PlayerManager.heartCount;
    }

    /// <summary>
    /// Moves by moveAmount, the x part first, each part cut short at the nearest hit. The
    /// collision flags describe this move only; standingOnPlatform (a platform carrying the hero)
    /// counts as below.
    /// </summary>
    public void Move(Vector2 moveAmount, bool standingOnPlatform = false)
    {
        UpdateRaycastOrigins();
        collisions.Reset();

        if (moveAmount.x != 0)
        {
            HorizontalCollisions(ref moveAmount);
        }
        if (moveAmount.y != 0)
        {
            VerticalCollisions(ref moveAmount);
        }
        if (standingOnPlatform)
        {
            collisions.below = true;
        }

        if (!collisions.below)
        {
            FindLedge(moveAmount);
        }

        transform.Translate(moveAmount);
    }

    /// <summary>
    /// Everything in collisionMask except bars, which only hold from above.
    /// </summary>
    int SolidMask
    {
        get { return collisionMask & ~(1 << barLayer); }
    }

    void HorizontalCollisions(ref Vector2 moveAmount)
    {
        float directionX = Mathf.Sign(moveAmount.x);
        float rayLength = Mathf.Abs(moveAmount.x) + skinWidth;

        for (int i = 0; i < horizontalRayCount; i++)
        {
            Vector2 rayOrigin = (directionX == -1) ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight;
            rayOrigin += Vector2.up * (horizontalRaySpacing * i);
            RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.right * directionX, rayLength, SolidMask);

            // A ray starting inside a collider (a bar turned solid while Barney climbs through
            // it) is ignored, so the hero is not pushed back by what he already overlaps.
            if (hit && hit.distance > 0)
            {
                // Later rays only look as far as this hit, so the nearest hit wins.
                moveAmount.x = (hit.distance - skinWidth) * directionX;
                rayLength = hit.distance;

                collisions.left = directionX == -1;
                collisions.right = directionX == 1;
            }
        }
    }

    void VerticalCollisions(ref Vector2 moveAmount)
    {
        float directionY = Mathf.Sign(moveAmount.y);
        float rayLength = Mathf.Abs(moveAmount.y) + skinWidth;

        for (int i = 0; i < verticalRayCount; i++)
        {
            // The rays start where this move's x part left the edge.
            Vector2 rayOrigin = (directionY == -1) ? raycastOrigins.bottomLeft : raycastOrigins.topLeft;
            rayOrigin += Vector2.right * (verticalRaySpacing * i + moveAmount.x);
            RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.up * directionY, rayLength, SolidMask);

            if (directionY == -1)
            {
                // A bar stops a fall only when the ray starts above it, so a hero partway through
                // a bar keeps falling.
                RaycastHit2D bar = Physics2D.Raycast(rayOrigin, Vector2.down, rayLength, 1 << barLayer);
                if (bar && bar.distance > 0 && (!hit || bar.distance < hit.distance))
                {
                    hit = bar;
                }
            }

            if (hit)
            {
                moveAmount.y = (hit.distance - skinWidth) * directionY;
                rayLength = hit.distance;

                collisions.below = directionY == -1;
                collisions.above = directionY == 1;
            }
        }

        if (directionY == 1)
        {
            FindBar(moveAmount);
        }
    }

    /// <summary>
    /// While rising, looks for the underside of a "Bar" that the head reaches during this move,
    /// after any ceiling has shortened it. The bar does not stop the move; Barney snaps to hangPos
    /// when he holds the jump.
    /// </summary>
    void FindBar(Vector2 moveAmount)
    {
        float rayLength = moveAmount.y + skinWidth;

        for (int i = 0; i < verticalRayCount; i++)
        {
            Vector2 rayOrigin = raycastOrigins.topLeft + Vector2.right * (verticalRaySpacing * i + moveAmount.x);
            RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.up, rayLength, 1 << barLayer);

            // A head already inside the bar (distance 0) has passed its underside.
            if (hit && hit.distance > 0 && hit.collider.CompareTag("Bar"))
            {
                rayLength = hit.distance;
                Vector3 position = transform.position;
                float feet = position.y - boxCollider.bounds.min.y;

                canHangBarney = true;
                hangPos = new Vector3(position.x + moveAmount.x, position.y + hit.distance - skinWidth, position.z);
                climbPosBarney = new Vector3(hangPos.x, hit.collider.bounds.max.y + feet, position.z);
            }
        }
    }

    /// <summary>
    /// Looks for a ledge beside the hero after this move, on the side he faces first: a wall of
    /// the collision mask at his middle, within grabGap of his side, whose top is between his
    /// middle and ledgeReach above his head with nothing on it up to there. The same ledge always
    /// gives the same holdPos and climbPos, so finding it again while hanging or climbing changes
    /// nothing.
    /// </summary>
    void FindLedge(Vector2 moveAmount)
    {
        Bounds bounds = boxCollider.bounds;
        bounds.center += (Vector3)moveAmount;
        Vector3 position = transform.position + (Vector3)moveAmount;
        float middle = bounds.center.y;
        float reachTop = bounds.max.y + ledgeReach;
        float facing = Mathf.Sign(transform.localScale.x);

        foreach (float directionX in new float[] { facing, -facing })
        {
            float side = (directionX == 1) ? bounds.max.x : bounds.min.x;
            float back = (directionX == 1) ? bounds.min.x : bounds.max.x;

            RaycastHit2D wall = Physics2D.Raycast(new Vector2(side - skinWidth * directionX, middle), Vector2.right * directionX, skinWidth + grabGap, SolidMask);
            if (!wall || wall.distance == 0)
            {
                continue;
            }
            float wallX = wall.point.x;

            // Cast down just inside the wall's face; a ray that starts inside something means the
            // wall goes on above his reach.
            RaycastHit2D top = Physics2D.Raycast(new Vector2(wallX + skinWidth * directionX, reachTop), Vector2.down, reachTop - middle, SolidMask);
            if (!top || top.distance == 0)
            {
                continue;
            }
            float ledgeY = top.point.y;

            canHang = true;
            isHandle = top.collider.GetComponent<BirdPlatform>() != null;
            // Held half a skin into a wall, so his rays, a skin inside his collider, start outside
            // it and meet it when he lets go. A BirdPlatform finds its rider with a ray along its
            // top that spans exactly its width, cast after it moves (1 unit/s: 0.017 a frame at
            // 60 fps, 0.033 at 30), so a handle is held grabGap over its edge and the ray still
            // meets him the frame after it turns away from him.
            float depth = isHandle ? grabGap : skinWidth * 0.5f;
            holdPos = new Vector3(wallX + depth * directionX - (side - position.x), ledgeY + handDepth - (bounds.max.y - position.y), position.z);
            climbPos = new Vector3(wallX + skinWidth * directionX - (back - position.x), ledgeY + (position.y - bounds.min.y), position.z);
            return;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Touch(other);
    }

    void OnTriggerStay2D(Collider2D other)
    {
        // Also catches a LavaWheel that turns deadly while the hero already overlaps it.
        Touch(other);
    }

    void Touch(Collider2D other)
    {
        if (other.CompareTag("Star") && other.enabled)
        {
            // Switching the star's collider off makes it count once, even if it is touched again
            // before it is gone.
            other.enabled = false;
            starCount++;
            Destroy(other.gameObject);
        }

        if (other.CompareTag("DeadlyObject"))
        {
            Die();
        }
    }

    /// <summary>
    /// Runs once per death, and not after Border has already taken the life: it takes one life
    /// off, saves it and stops the hero. PlayerManager then reloads the level or loads GameOver.
    /// </summary>
    void Die()
    {
        if (isDead || Border.isDead)
        {
            return;
        }

        isDead = true;
        lifeCount--;

        SaveManager save = GameObject.Find("PlayerManager").GetComponent<SaveManager>();
        save.lifeCount = lifeCount;
        SaveData.SaveGame(save);

        // Switching off the hero's own script stops his input, gravity and movement.
        if (GetComponent<Fred>())
        {
            GetComponent<Fred>().enabled = false;
        }
        else if (GetComponent<Barney>())
        {
            GetComponent<Barney>().enabled = false;
        }
    }

    public struct CollisionInfo
    {
        public bool above, below;
        public bool left, right;

        public void Reset()
        {
            above = below = false;
            left = right = false;
        }
    }
}
