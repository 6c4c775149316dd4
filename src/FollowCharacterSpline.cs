/*
 * Moves this object to the character's x and z, takes y from the character's splineY instead of
 * its transform, and copies its rotation. Nothing here runs DoUpdate by itself; another component
 * has to call it.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Actors/Follow Character Spline")]
public class FollowCharacterSpline : MonoBehaviour
{
    public MainCharacterController mainCharController;

    private MainCameraManager _mainCameraManager;
    private Vector3 _pos;

    public MainCameraManager mainCameraManager
    {
        get { return _mainCameraManager; }
    }

    void Awake()
    {
        _pos = new Vector3();
        // GetComponentInChildren also searches this object itself, so the camera manager may sit
        // here or on any descendant.
        _mainCameraManager = GetComponentInChildren<MainCameraManager>();
    }

    public void DoUpdate()
    {
        // The vector is filled in place each frame, so no new Vector3 is created per call.
        _pos.Set(mainCharController.transform.position.x,
            mainCharController.splineY,
            mainCharController.transform.position.z);
        transform.position = _pos;
        transform.rotation = mainCharController.transform.rotation;
    }
}
