/*
 * Base for platforms built on RaycastController that carry passengers, shared by BonusStagePlatform
 * and the stone wheels. A subclass moves by move each frame: it calls CalculatePassengerMovement
 * with this frame's displacement, MovePassengers(true), translates, then MovePassengers(false).
 * Passengers are found by rays on passengerMask, so a mask of 0 carries nobody. Each passenger's
 * Controller2D is looked up once and cached in passengerDictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PlatformController : RaycastController
{
    public LayerMask passengerMask;
    public Vector3 move;
    List<PassengerMovement> passengerMovement;
    Dictionary<Transform, Controller2D> passengerDictionary = new Dictionary<Transform, Controller2D>();

    protected void MovePassengers(bool beforeMovePlatform)
    {
        foreach (PassengerMovement passenger in passengerMovement)
        {
            // Caches the Controller2D the first time a passenger is seen, so GetComponent runs
            // once per passenger.
            if (!passengerDictionary.ContainsKey(passenger.transform))
            {
                passengerDictionary.Add(passenger.transform, passenger.transform.GetComponent<Controller2D>());
            }
            if (passenger.moveBeforePlatform == beforeMovePlatform)
            {
                passengerDictionary[passenger.transform].Move(passenger.velocity, passenger.standingOnPlatform);
            }
        }
    }

    protected void CalculatePassengerMovement(Vector3 velocity)
    {
        HashSet<Transform> movedPassengers = new HashSet<Transform>();
        passengerMovement = new List<PassengerMovement>();

        // Mathf.Sign returns 1 for zero, so an axis with no motion counts as positive.
        float directionX = Mathf.Sign(velocity.x);
        float directionY = Mathf.Sign(velocity.y);

        // Vertically moving platform
        if (velocity.y != 0)
        {
            // The length reaches just past the skin, so passengers touching the moving edge are
            // caught.
            float rayLength = Mathf.Abs(velocity.y) + skinWidth;

            for (int i = 0; i < verticalRayCount; i++)
            {
                // A rising platform casts from its top edge and a falling one from its bottom
                // edge.
                Vector2 rayOrigin = (directionY == -1) ? raycastOrigins.bottomLeft : raycastOrigins.topLeft;
                rayOrigin += Vector2.right * (verticalRaySpacing * i);
                RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.up * directionY, rayLength, passengerMask);

                if (hit && !movedPassengers.Contains(hit.transform))
                {
                    movedPassengers.Add(hit.transform);
                    // Only a passenger lifted by a rising platform takes the horizontal motion;
                    // one pushed down gets none.
                    float pushX = (directionY == 1) ? velocity.x : 0;
                    // Moves the passenger by what remains after the gap closes: with velocity.y
                    // 0.1 and a gap of 0.04 beyond the skin, pushY is 0.06.
                    float pushY = velocity.y - (hit.distance - skinWidth) * directionY;

                    passengerMovement.Add(new PassengerMovement(hit.transform, new Vector3(pushX, pushY), directionY == 1, true));
                }
            }
        }

        // Horizontal moving platform
        if (velocity.x != 0)
        {
            float rayLength = Mathf.Abs(velocity.x) + skinWidth;

            for (int i = 0; i < horizontalRayCount; i++)
            {
                Vector2 rayOrigin = (directionX == -1) ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight;
                rayOrigin += Vector2.up * (horizontalRaySpacing * i);
                RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.right * directionX, rayLength, passengerMask);

                if (hit && !movedPassengers.Contains(hit.transform))
                {
                    movedPassengers.Add(hit.transform);
                    float pushX = velocity.x - (hit.distance - skinWidth) * directionX;
                    float pushY = -skinWidth;

                    passengerMovement.Add(new PassengerMovement(hit.transform, new Vector3(pushX, pushY), false, true));
                }
            }
        }

        // Passenger on top of a horizontally or downward moving platform
        if (directionY == -1 || (velocity.y == 0 && velocity.x != 0))
        {
            float rayLength = 0.03f;

            for (int i = 0; i < verticalRayCount; i++)
            {
                Vector2 rayOrigin = raycastOrigins.topLeft + Vector2.right * (verticalRaySpacing * i);
                RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.up, rayLength, passengerMask);

                // movedPassengers makes sure each passenger is pushed once, even when several rays
                // hit it or an earlier pass already pushed it.
                if (hit && !movedPassengers.Contains(hit.transform))
                {
                    movedPassengers.Add(hit.transform);
                    float pushX = velocity.x;
                    float pushY = velocity.y;

                    passengerMovement.Add(new PassengerMovement(hit.transform, new Vector3(pushX, pushY), true, false));
                }
            }
        }
    }

    /// <summary>
    /// Holds one planned move: the passenger, its displacement, whether it stands on the platform,
    /// and whether it moves before the platform does.
    /// </summary>
    struct PassengerMovement
    {
        public Transform transform;
        public Vector3 velocity;
        public bool standingOnPlatform;
        public bool moveBeforePlatform;

        public PassengerMovement(Transform _transform, Vector3 _velocity, bool _standingOnPlatform, bool _moveBeforePlatform)
        {
            transform = _transform;
            velocity = _velocity;
            standingOnPlatform = _standingOnPlatform;
            moveBeforePlatform = _moveBeforePlatform;
        }
    }
}
