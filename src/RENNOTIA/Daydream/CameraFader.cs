// Plain stand-in (not the game's own code): the camera fade of scene transitions. Nothing in the
// code calls it; Preloader only holds a reference.
using UnityEngine;

namespace RENNOTIA.Daydream
{
	public class CameraFader : MonoBehaviour
	{
	}
}
