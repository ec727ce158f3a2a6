// Stands in for the camera image effects the game holds as fields only: Camera Filter Pack's
// focus blur and the Standard Assets motion blur. No effect is drawn here.
using UnityEngine;

public class CameraFilterPack_Blur_Focus : MonoBehaviour
{
}

public class MotionBlur : MonoBehaviour
{
}
