// Stand-in for the grayscale image effect on the camera: a behaviour that is only enabled or not.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
}
