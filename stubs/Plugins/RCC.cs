// Stand-in for the car asset's camera and controller: their fields only, as the game reads them.
// The car's driving is not rebuilt; the user sets what it would write (see the example).
using UnityEngine;

public class RCCCarCamera : MonoBehaviour
{
    public Transform playerCar;
}

public class RCCCarControllerV2 : MonoBehaviour
{
    public bool canControl = true;
    public bool sleep;
}
