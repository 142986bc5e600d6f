/*
 * Builds a drop-down list of text or sprite cells and reports the index the user picks.
 * CreateUIpopup instantiates the prefab, stores the camera, data, cell size, callback and initial
 * selection, and leaves the object inactive. Open then lays out the frame, collider, highlight bar
 * and tick icon, and fills one cell per data item. It also hands a screen rectangle to
 * PopupTouchOnListen, which drives the rest: hover changes move the bar, and a confirmed choice
 * moves the icon and calls the stored callback. Both refresh methods read the cell positions kept
 * in arr_cell_rectTransforms.
 */
using LitJson;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 点击弹出数据列表框
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class UIPopup : MonoBehaviour
{
    /// <summary>
    /// Cell templates inside the prefab. The first item reuses the matching template itself, and
    /// further items are clones of it placed under the same parent.
    /// </summary>
    public GameObject temp_textPopupCell;
    public GameObject temp_imagePopupCell;

    /// <summary>
    /// Receives the check rectangle and reports hover and choice indices back through the two
    /// callbacks set in OpenControl.
    /// </summary>
    public PopupTouchOnListen touchOn_liten;
    public UnityEngine.UI.Image image_frame_bg;
    public UnityEngine.UI.Image image_choice_bg;
    public UnityEngine.UI.Image image_choice_ico;

    [HideInInspector]
    public EN_CellObjType cellObj_type;


    private RectTransform rect_tr;
    /// <summary>
    /// Holds one entry per data item, filled by InitCellObj. The refresh methods read their y
    /// positions and treat any index outside its length as no selection.
    /// </summary>
    private RectTransform[] arr_cell_rectTransforms;

    /// <summary>
    /// CreateUIpopup overwrites this value. Width plus twice space_frameBgSide gives the frame
    /// width, and height times the item count plus twice space_frameBgTop gives the frame height.
    /// </summary>
    [HideInInspector]
    public Vector2 size_popupCell = new Vector2(150, 50);
    [HideInInspector]
    public Vector2 space_inCell = Vector2.zero;
    [HideInInspector]
    public float space_frameBgTop = 2;
    [HideInInspector]
    public float space_frameBgSide = 20;

    private Camera camera_view;
    private ArrayList array_data;
    private Action<int> action_choiceIndex;
    private int select_index;

    public enum EN_CellObjType
    {
        text = 0,
        image = 1
    }
    
    private void Awake()
    {
        rect_tr = transform.GetComponent<RectTransform>();
    }

    public static UIPopup CreateUIpopup(Transform _trParent, Vector2 _anchoredPos, Camera _camera_view, ArrayList _array_data, Vector2 _size_popupCell, Action<int> _action_choiceIndex, int _select_index = -1)
    {
        // Loads and instantiates the popup prefab by resource id. A failed load returns null, so
        // callers must check before calling Open.
        GameObject obj = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(8000010, false);
        if (obj == null) return null;
        obj.transform.SetParent(_trParent);

        UIPopup script = obj.GetComponent<UIPopup>();
        RectTransform rt = obj.GetComponent<RectTransform>();
        rt.anchoredPosition = _anchoredPos;
        // A zero sizeDelta leaves the root as a point; the visible size comes from image_frame_bg,
        // which OpenControl lays out.
        rt.sizeDelta = Vector2.zero;
        rt.localScale = Vector3.one;

        script.camera_view = _camera_view;
        script.array_data = _array_data;

        script.size_popupCell = _size_popupCell;
        script.action_choiceIndex = _action_choiceIndex;

        script.select_index = _select_index;

        // The popup stays hidden until Open, and OpenControl activates it only once the data type
        // is recognised.
        obj.SetActive(false);
        return script;
    }

    public void Open()
    {
        OpenControl(camera_view, array_data, action_choiceIndex, select_index);
    }

    private void OpenControl(Camera _camera_view, ArrayList _arr_list, Action<int> _action_choiceIndex, int _select_index = -1)
    {
        // The type of the first item decides the cell kind for the whole list. A null or empty
        // list, or a first item that is neither string nor Sprite, returns without showing
        // anything.
        if (_arr_list == null || _arr_list.Count == 0) return;
        ///数据类型支持： string:text sprite:image
        //文字数据项
        if (_arr_list[0] is string)
        {
            cellObj_type = EN_CellObjType.text;
        }
        //图片数据项
        else if (_arr_list[0] is Sprite)
        {
            cellObj_type = EN_CellObjType.image;
        }
        //否则直接退出
        else
        {
            return;
        }
        this.gameObject.SetActive(true);
        int count = _arr_list.Count;
        // With cell (150, 50), side 20, top 2 and three items, the frame is (190, 154) and sits at
        // (0, -77). Its top edge is therefore at the popup origin and it hangs downward.
        Vector2 tt_frameBgSizeDelta = new Vector2(size_popupCell.x + space_frameBgSide * 2, size_popupCell.y * count + space_frameBgTop * 2);
        Vector2 tt_frameBgAnchorPos = new Vector2(0, -tt_frameBgSizeDelta.y / 2);
        image_frame_bg.rectTransform.anchoredPosition = tt_frameBgAnchorPos;
        image_frame_bg.rectTransform.sizeDelta = tt_frameBgSizeDelta;
        RectTransform temp_rt = touchOn_liten.GetComponent<RectTransform>();
        temp_rt.anchoredPosition = tt_frameBgAnchorPos;
        BoxCollider2D temp_bc = touchOn_liten.GetComponent<BoxCollider2D>();
        // The collider takes the frame size divided by 100, so the example frame gives (1.9,
        // 1.54).
        temp_bc.size = new Vector2(tt_frameBgSizeDelta.x / 100, tt_frameBgSizeDelta.y / 100);
        //重置选择框大小
        Vector2 tt_choiceFrameBgSizeDelta = new Vector2(tt_frameBgSizeDelta.x, size_popupCell.y);
        image_choice_bg.rectTransform.anchoredPosition = Vector2.zero;
        image_choice_bg.rectTransform.sizeDelta = tt_choiceFrameBgSizeDelta;
        //重置选择图标大小
        Vector2 tt_choiceIcoSizeDelta = new Vector2(size_popupCell.y - 20, size_popupCell.y - 20);
        // The icon is a square 20 smaller than the cell height, pushed to the right end of the
        // bar: (190 - 30) / 2 = 80 in the example.
        image_choice_ico.rectTransform.anchoredPosition = new Vector2((tt_choiceFrameBgSizeDelta.x - tt_choiceIcoSizeDelta.x) / 2, 0);
        image_choice_ico.rectTransform.sizeDelta = tt_choiceIcoSizeDelta;

        arr_cell_rectTransforms = new RectTransform[count];
        GameObject temp_cellObjPrefab;
        if (cellObj_type == EN_CellObjType.text)
        {
            temp_cellObjPrefab = temp_textPopupCell;
        }
        else
        {
            temp_cellObjPrefab = temp_imagePopupCell;
        }
        // The template is activated first because Instantiate copies its active state to the
        // clones.
        temp_cellObjPrefab.gameObject.SetActive(true);
        InitCellObj(_arr_list[0], temp_cellObjPrefab, temp_cellObjPrefab.transform.parent, 0);
        for (int i = 1; i < count; i++)
        {
            InitCellObj(_arr_list[i], (GameObject)Instantiate(temp_cellObjPrefab), temp_cellObjPrefab.transform.parent, i);
        }
        // The initial selection shows both the bar and the tick; -1 or any out-of-range value
        // hides both.
        RefreshChoiceFrame(_select_index);
        RefreshChoiceIco(_select_index);
        Rect tt_checkRect = new Rect();
        // The popup's world position is turned into viewport coordinates and scaled by the screen
        // size defined in Global, so the check rectangle is in that coordinate space.
        Vector3 tt_rect_startPos = camera_view.WorldToViewportPoint(rect_tr.position);
        tt_rect_startPos.x *= Global.Define_Screen_Width;
        tt_rect_startPos.y *= Global.Define_Screen_Height;
        // The rectangle is centred horizontally on the popup and starts space_frameBgTop above the
        // frame bottom. It covers only the cell rows: count times cell height, 150 in the example
        // rather than the frame's 154.
        tt_checkRect.x = tt_rect_startPos.x - tt_frameBgSizeDelta.x / 2;
        tt_checkRect.y = tt_rect_startPos.y - tt_frameBgSizeDelta.y + space_frameBgTop;
        tt_checkRect.width = tt_frameBgSizeDelta.x;
        tt_checkRect.height = count * size_popupCell.y;
        // Hover changes only move the highlight bar; a confirmed choice also moves the tick and
        // passes the index to the callback given to CreateUIpopup.
        touchOn_liten.OpenTouchCheck(_camera_view, tt_checkRect, count, (int changeIndex) => {
            RefreshChoiceFrame(changeIndex);
        }, (int choiceIndex) => {
            RefreshChoiceIco(choiceIndex);
            _action_choiceIndex(choiceIndex);
        }, _select_index);
    }

    private void InitCellObj(object _dataObj, GameObject _cellObj, Transform _tr_parent, int _index)
    {
        if (_cellObj == null || _index < 0) return;
        RectTransform temp_rt = null;
        switch (cellObj_type)
        {
            case EN_CellObjType.text:
                {
                    // Cells are found by child name, so a text template needs a child text_cell
                    // holding a Text, and an image template needs a child image_cell holding an
                    // Image.
                    Transform temp_tr = _cellObj.transform.FindChild("text_cell");
                    UnityEngine.UI.Text temp_text = temp_tr.GetComponent<UnityEngine.UI.Text>();
                    temp_text.text = (string)_dataObj;
                    temp_rt = temp_tr.GetComponent<RectTransform>();
                }
                break;
            case EN_CellObjType.image:
                {
                    Transform temp_tr = _cellObj.transform.FindChild("image_cell");
                    UnityEngine.UI.Image temp_img = temp_tr.GetComponent<UnityEngine.UI.Image>();
                    temp_img.sprite = (Sprite)_dataObj;
                    // The sprite child keeps its native size; only the cell root below is sized to
                    // the cell size minus space_inCell.
                    temp_img.SetNativeSize();
                    temp_rt = temp_tr.GetComponent<RectTransform>();
                }
                break;
            default:
                return;
        }
        _cellObj.name = string.Format("cell_{0}", _index);
        temp_rt.anchoredPosition = Vector2.zero;
        Vector2 tt_cellRectSizeDelta = size_popupCell;
        if (cellObj_type == EN_CellObjType.image)
        {
            tt_cellRectSizeDelta.x -= space_inCell.x;
            tt_cellRectSizeDelta.y -= space_inCell.y;
        }
        _cellObj.transform.SetParent(_tr_parent);
        // The sibling index is the item index plus one, keeping cells in data order after whatever
        // holds the first slot under the parent.
        _cellObj.transform.SetSiblingIndex(_index + 1);
        _cellObj.transform.localScale = Vector3.one;
        RectTransform tt_cellRT = _cellObj.GetComponent<RectTransform>();
        tt_cellRT.sizeDelta = tt_cellRectSizeDelta;
        // Each cell is centred in its row at y = -space_frameBgTop - index * height - height / 2,
        // so the example rows sit at -27, -77 and -127.
        tt_cellRT.anchoredPosition = new Vector2(0, -space_frameBgTop - _index * size_popupCell.y - size_popupCell.y / 2);
        arr_cell_rectTransforms[_index] = tt_cellRT;
    }

    /// <summary>
    /// 刷新指定选项焦点框
    /// </summary>
    /// <param name="_select_index"></param>
    private void RefreshChoiceFrame(int _select_index)
    {
        if (_select_index < 0 || _select_index >= arr_cell_rectTransforms.Length)
        {
            image_choice_bg.gameObject.SetActive(false);
        }
        else
        {
            // Only y is copied from the cell; the bar keeps the x of zero set in OpenControl, so
            // it stays centred on the frame.
            float tt_y = arr_cell_rectTransforms[_select_index].anchoredPosition.y;
            image_choice_bg.rectTransform.anchoredPosition = new Vector2(image_choice_bg.rectTransform.anchoredPosition.x, tt_y);
            image_choice_bg.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 刷新指定选项焦点图标
    /// </summary>
    /// <param name="_select_index"></param>
    private void RefreshChoiceIco(int _select_index)
    {
        if (_select_index < 0 || _select_index >= arr_cell_rectTransforms.Length)
        {
            image_choice_ico.gameObject.SetActive(false);
        }
        else
        {
            // The same range rule applies here as in RefreshChoiceFrame; the icon keeps its
            // right-aligned x and takes the cell's y.
            float tt_y = arr_cell_rectTransforms[_select_index].anchoredPosition.y;
            image_choice_ico.rectTransform.anchoredPosition = new Vector2(image_choice_ico.rectTransform.anchoredPosition.x, tt_y);
            image_choice_ico.gameObject.SetActive(true);
        }
    }
}
