using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene references of the task window: two tab buttons (each with obj_select and image_red_point
/// children) and the list, whose cells are copied from obj_task_temp (a Lib_Task).
/// </summary>
public class UITaskMono : UIMono
{
    public Button button_close;
    public Button button_task;
    public Button button_achievement;
    public RectTransform rect_task_content;
    public GameObject obj_task_temp;
    public GameObject obj_empty;
}
