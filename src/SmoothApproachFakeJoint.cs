using UnityEngine;
using RENNOTIA.Core;

/// <summary>
/// The followed object trails this transform, not the other way round; this object's own position
/// and rotation are the targets.
/// </summary>
public class SmoothApproachFakeJoint : MonoBehaviour
{
    public Transform other;
    // define variables
    private Vector3 lastPos;
    private Quaternion lastRot;

    // Use this for initialization
    private void Awake()
    {
        VerifyOther();
        // Save the current position and x,y,z rotation
        lastPos = other.position;
        lastRot = other.rotation;
    }

    private void VerifyOther()
    {
        if (other == null)
        {
            Debug.LogError("other == null");
            // Falls back to the first child, which throws if there are no children.
            other = this.transform.GetChild(0);
        }
    }

    // Update occurs every frame
    private void Update()
    {
        VerifyOther();
        // Starts from the last written value rather than other.position, so moves made to other
        // elsewhere are overwritten each frame.
        var nextPos = SgMath.GetSmoothApproach(lastPos, transform.position, 1f, Time.deltaTime);
        // Smooth approach to the desired position
        other.position = nextPos;
        lastPos = nextPos;

        var nextRot = SgMath.GetSmoothApproach(lastRot, transform.rotation, 1f, Time.deltaTime);
        // Smooth approach to the desired orientation
        other.rotation = nextRot;
        lastRot = nextRot;

    }
}
