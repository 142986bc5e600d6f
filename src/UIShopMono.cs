/*
 * Holds the shop view's references, set on the prefab, that UIShop reads to switch tabs, lay out
 * goods, resize the background and wire buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopMono : UIMono
{
    public Button button_secret_shop;
    public Button button_gift;
    public GameObject panel_secret_shop;
    public Image image_secret_scroll_bg;
    public GameObject panel_gift;
    public GameObject panel_content;
    public RectTransform rect_bg;
    public Image image_gift_scroll_bg;
    public Lib_Good lib_overlap_gift;
    public Button button_restore;
    public Button button_close;
}
