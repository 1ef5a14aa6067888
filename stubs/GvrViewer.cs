// Stand-in of the cardboard viewer device: the head pose and the back button are set by the host.
using UnityEngine;

public class GvrViewer
{
    public class Pose
    {
        public Quaternion Orientation = Quaternion.identity;
    }

    public static GvrViewer Instance = new GvrViewer();
    public Pose HeadPose = new Pose();
    /// <summary>True for the one frame after the back key; the host sets it.</summary>
    public bool BackButtonPressed;
}
