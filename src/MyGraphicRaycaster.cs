/*
 * Graphic raycaster whose event camera can be assigned in TargetCamera; when unset, the first read
 * caches the base raycaster's camera.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// 多摄像机UI点击相机适应
public class MyGraphicRaycaster : GraphicRaycaster
{
    public Camera TargetCamera;
    public override Camera eventCamera
    {
        get
        {
            if (TargetCamera == null)
            {
                TargetCamera = base.eventCamera;
            }
            return TargetCamera;
        }
    }
}
