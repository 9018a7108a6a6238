// Stand-in for the first-person controller's camera look (a standard asset of the Unity engine).
// Menu switches it by its enabled flag; the host turns the view only while the camera's is enabled.
using UnityEngine;

public class MouseLook : MonoBehaviour
{
}
