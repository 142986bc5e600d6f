/*
 * Holds the references for one star reward entry: its item views, a button and an image.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Lib_StarReward : MonoBehaviour
{
    public List<Lib_Item> item_list;
    public Button button_can_get;
    public Image image_has_get;
}
