/*
 * Chooses the CanvasScaler match mode once at Start by comparing the screen's aspect ratio with a
 * configured standard width and height.
 */
using UnityEngine;
using UnityEngine.UI;

// 让预览界面自动支持全面屏和宽屏

public class CanvasSet : MonoBehaviour
{
    [SerializeField]
    private float standard_width;
    [SerializeField]
    private float standard_height;

    public float Standard_width { get => standard_width; set => standard_width = value; }
    public float Standard_height { get => standard_height; set => standard_height = value; }

    void Start()
    {
        float device_width = Screen.width;
        float device_height = Screen.height;
        float offset = 0f;
        float standard_aspect = Standard_width / Standard_height;
        float device_aspect = device_width / device_height;
        // For a 1920x1080 standard (1.78) on a 1.5 screen, offset becomes about 1.19 and the
        // scaler matches width; equal or wider screens keep offset 0 and match height.
        if (device_aspect < standard_aspect) // 如果实际屏占比小于标准屏
        {
            // 就缩放以此占比缩放，保证不出现黑边
            offset = standard_aspect / device_aspect;
        }
        CanvasScaler canvasScaler = GetComponent<CanvasScaler>(); // 获取当前画布的CanvasScaler

        if (offset == 0f)
        {
            canvasScaler.matchWidthOrHeight = 1f;
        }
        else
        {
            canvasScaler.matchWidthOrHeight = 0f;
        }
    }
}
