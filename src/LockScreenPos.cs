/*
 * Places this object at a fixed viewport point of the GUI camera, once at Start and again on
 * Refresh.
 */
using UnityEngine;
using AwesomeEngine.Core;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui;

public class LockScreenPos : MonoBehaviour
{
    private Camera _camera;
    /// <summary>
    /// Viewport x and y run from 0 to 1; z is the distance from the camera.
    /// </summary>
    public Vector3 screenPosition = new Vector3(0.5f, 0.5f, 1.0f);

    protected Camera GuiCamera { get { return Manager<GuiManager>.Instance.GuiCamera; } }

    void Start()
    {
        _camera = GuiCamera;
        UpdatePosition();
    }

    void UpdatePosition()
    {
        transform.position = _camera.ViewportToWorldPoint(screenPosition);
    }

    [ContextMenu("Refresh")]
    public void Refresh()
    {
        _camera = GameObject.Find("Gui").camera;
        UpdatePosition();
    }
}
