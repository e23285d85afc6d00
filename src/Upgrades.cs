using UnityEngine;

/// <summary>
/// Holds the upgrade points each player has still to spend on the upgrade screen.
/// </summary>
public class Upgrades : MonoBehaviour
{
    public int p1_points_available;
    public int p2_points_available;
}
