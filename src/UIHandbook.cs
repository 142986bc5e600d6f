/*
 * Builds a paged weapon list from the handbook table and shows the chosen entry in a detail panel.
 * DoStart makes one cell per row, sorted by id, by copying a template and stacking the copies down
 * the content rect at a fixed cell height. It must run first, because it sets mono and fills
 * handbook_list and gun_cell_list, which SetPage, SelectGun and the guide hooks all read. A page
 * shows only its own cells and shifts the content up by whole pages. Selecting a weapon also turns
 * to that weapon's page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The weapon handbook: every weapon of handbook.csv in a paged list; the chosen one shows its
/// picture, ratings and the texts that explain its damage, feature and attributes.
/// </summary>
public class UIHandbook : SingletonUI<UIHandbook>
{
    /// <summary>
    /// Spacing between cell centres, and also the unit of the page scroll.
    /// </summary>
    private const float Cell_Height = 120f;
    /// <summary>
    /// Number of cells on each page.
    /// </summary>
    private const int Page_Count = 5;

    private UIHandbookMono mono;
    private List<CSVHandbook> handbook_list = new List<CSVHandbook>();
    private List<GameObject> gun_cell_list = new List<GameObject>();
    /// <summary>
    /// The current page, which SetPage keeps within 0..PageMax.
    /// </summary>
    private int page;

    public UIHandbook()
    {
        assetName = "UI_Handbook";
        type = EUIType.Handbook;
        IsMain = true;
        IsNeedMask = true;
        appear_type = EUIAppearType.TransformBig;
    }

    public UIHandbookMono Mono
    {
        get
        {
            if (mono == null)
            {
                mono = GetUIMono<UIHandbookMono>();
            }
            return mono;
        }
    }

    /// <summary>
    /// The handbook row of a weapon: its own, else the one of its gun type.
    /// </summary>
    public static CSVHandbook GetHandbookOfWeapon(ItemActor _item)
    {
        if (_item == null)
        {
            return null;
        }
        // Holds the first row of the same small type, returned only if no row matches the item id
        // exactly; an exact match wins even when it appears later in the loop.
        CSVHandbook _same_type = null;
        foreach (CSVHandbook _row in CSVHandbook.data_list.Values)
        {
            if (_row.weapon_id == _item.ItemData.ItemID)
            {
                return _row;
            }
            CSVItem _weapon = CSVItem.GetItem(_row.weapon_id);
            if (_same_type == null && _weapon != null && _weapon.small_type == _item.ItemData.SmallType)
            {
                _same_type = _row;
            }
        }
        return _same_type;
    }

    protected override void DoStart()
    {
        mono = GetUIMono<UIHandbookMono>();
        if (mono == null)
        {
            return;
        }
        Register(mono.button_close, Close);
        Register(mono.button_up, ClickUp);
        Register(mono.button_down, ClickDown);
        mono.obj_gun_temp.SetActive(false);

        handbook_list = new List<CSVHandbook>(CSVHandbook.data_list.Values);
        // Sorting by id fixes the cell order, so the order of data_list.Values does not matter.
        handbook_list.Sort((a, b) => a.id.CompareTo(b.id));
        for (int i = 0; i < handbook_list.Count; i++)
        {
            GameObject _go = Object.Instantiate(mono.obj_gun_temp);
            _go.name = string.Format("gun_{0}", i);
            _go.SetActive(true);
            RectTransform _rect = _go.GetComponent<RectTransform>();
            Utility.SetRectTransformToParent(_rect, mono.rect_gun_content);
            // Centres cell i half a cell below the top of its slot; for example, i=2 sits at
            // y=-300.
            _rect.anchoredPosition = new Vector2(0f, -Cell_Height * (i + 0.5f));
            CSVItem _weapon = CSVItem.GetItem(handbook_list[i].weapon_id);
            _go.transform.Find("text_name").GetComponent<Text>().text = _weapon != null ? _weapon.name : string.Empty;
            _go.transform.Find("image_icon").GetComponent<Image>().sprite = Singleton<ResourceManager>.Instance.LoadSprite("Sprite/Handbook", handbook_list[i].icon_1);
            // A per-iteration copy, so each listener captures its own index instead of the shared
            // loop variable.
            int _index = i;
            _go.GetComponent<Button>().onClick.AddListener(() => SelectGun(_index));
            gun_cell_list.Add(_go);
        }
        SetPage(0);
        // An index of -1 hides the detail panel when the table is empty.
        SelectGun(handbook_list.Count > 0 ? 0 : -1);
    }

    #region Page
    private int PageMax
    {
        // Integer division: 11 rows give (11-1)/5 = 2, so pages 0..2; an empty list also gives 0.
        get { return Mathf.Max(0, (handbook_list.Count - 1) / Page_Count); }
    }

    private void ClickUp()
    {
        SetPage(page - 1);
    }

    private void ClickDown()
    {
        SetPage(page + 1);
    }

    private void SetPage(int _page)
    {
        // Clamping keeps the up and down clicks harmless at either end.
        page = Mathf.Clamp(_page, 0, PageMax);
        // Scrolls by whole pages: page 2 gives y = 2*5*120 = 1200, which brings cell 10 to the
        // top.
        mono.rect_gun_content.anchoredPosition = new Vector2(mono.rect_gun_content.anchoredPosition.x, page * Page_Count * Cell_Height);
        for (int i = 0; i < gun_cell_list.Count; i++)
        {
            // Cell i belongs to page i/5; for example, cell 7 is on page 1.
            gun_cell_list[i].SetActive(i / Page_Count == page);
        }
        Singleton<UITool>.Instance.SetButtonActive(mono.button_up, page > 0, EAudioClip.ButtonClick);
        Singleton<UITool>.Instance.SetButtonActive(mono.button_down, page < PageMax, EAudioClip.ButtonClick);
    }
    #endregion

    private void SelectGun(int _index)
    {
        bool _has = _index >= 0 && _index < handbook_list.Count;
        mono.panel_detail.SetActive(_has);
        if (!_has)
        {
            return;
        }
        // Turns to the chosen weapon's page so that its cell is visible.
        SetPage(_index / Page_Count);
        for (int i = 0; i < gun_cell_list.Count; i++)
        {
            gun_cell_list[i].transform.Find("obj_select").gameObject.SetActive(i == _index);
        }
        CSVHandbook _row = handbook_list[_index];
        CSVItem _weapon = CSVItem.GetItem(_row.weapon_id);
        mono.text_name.text = _weapon != null ? _weapon.name : string.Empty;
        mono.image_gun.sprite = Singleton<ResourceManager>.Instance.LoadSprite("Sprite/Handbook", _row.icon_2);
        mono.text_damage.text = _row.damage.ToString();
        mono.text_aoe.text = _row.aoe.ToString();
        mono.text_range.text = _row.range.ToString();
        mono.text_fire_rate.text = _row.fire_rate.ToString();
        mono.text_targeting.text = _row.targeting.ToString();
        mono.text_feature.text = _row.feature;
        mono.text_damage_dec.text = _row.damage_dec;
        mono.text_fire_rate_dec.text = _row.fire_rate_dec;
        mono.text_projectiles_dec.text = _row.projectiles_dec;
        mono.text_range_dec.text = _row.range_dec;
        mono.text_special_dec.text = _row.special_dec;
        mono.text_personal_dec.text = _row.pensonal_dec;
    }

    public GameObject GuideGetGun(int _index)
    {
        // An out-of-range index gives null rather than throwing.
        if (_index < 0 || _index >= gun_cell_list.Count)
        {
            return null;
        }
        return gun_cell_list[_index];
    }

    public void GuideClickGun(int _index)
    {
        // Takes the same path as a tap on the cell.
        SelectGun(_index);
    }
}
