/*
 * A rolling stone wheel on PlatformController. Each frame it moves by move times deltaTime in world
 * space and carries the riders found on passengerMask the way BonusStagePlatform does. It never
 * steers itself: its detonator sets move (and bends it at the "wheelDir" markers), and a
 * passengerMask of 0 ends the ride. The wheel ignores the ground unless a subclass stops it there.
 */
using UnityEngine;

public class StoneWheel : PlatformController
{
    protected void Update()
    {
        UpdateRaycastOrigins();

        Vector3 velocity = Land(move * Time.deltaTime);
        CalculatePassengerMovement(velocity);

        // Pushed passengers move before the wheel, riders on top after it.
        MovePassengers(true);
        transform.position += velocity;
        MovePassengers(false);
    }

    /// <summary>
    /// Lets a subclass shorten this frame's displacement before anything moves; this wheel rolls
    /// through everything.
    /// </summary>
    protected virtual Vector3 Land(Vector3 velocity)
    {
        return velocity;
    }
}
