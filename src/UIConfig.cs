using UnityEngine;

/// <summary>
/// Sits on the UI root: one canvas per depth, each drawn by its own camera.
/// </summary>
public class UIConfig : MonoBehaviour
{
    public Camera camera_canvas_bg;
    public Camera camera_canvas_main_back;
    public Camera camera_canvas_main_front;
    public Camera camera_canvas_transitions;

    public GameObject canvas_bg;
    public GameObject canvas_main_back;
    public GameObject canvas_main_front;
    public GameObject canvas_transitions;

    public GameObject GetCanvas(EUIDepth _depth)
    {
        switch (_depth)
        {
            case EUIDepth.Background:
                return canvas_bg;
            case EUIDepth.MainBack:
                return canvas_main_back;
            case EUIDepth.MainFront:
                return canvas_main_front;
            case EUIDepth.Transitions:
                return canvas_transitions;
        }
        return null;
    }
}
