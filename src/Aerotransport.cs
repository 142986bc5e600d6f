using UnityEngine;

/// <summary>
/// The airdrop carrier: it crosses the camera from right to left, drops its goods one by one
/// between three quarters and one quarter of the view's width (they fall straight down), and gives
/// itself back through ResourceManager once it has left the view.
/// </summary>
public class Aerotransport : MonoBehaviour
{
    /// <summary>
    /// Flying speed, in world units per second.
    /// </summary>
    public float speed = 3f;

    private EDropItemType[] drop_array;
    private int drop_index;
    private float next_drop_x;
    private float drop_step_x;
    private bool is_fly = false;

    public void Init(EDropItemType[] _array)
    {
        drop_array = _array;
        drop_index = 0;

        float _width = Global.Camera_Right_Up.x - Global.Camera_Left_Down.x;
        float _y = Random.Range(Global.Camera_Left_Down.y + 1.5f, Global.Camera_Right_Up.y - 1.5f);
        transform.position = new Vector3(Global.Camera_Right_Up.x + 1f, _y, 0f);

        next_drop_x = Global.Camera_Right_Up.x - _width / 4f;
        drop_step_x = (_array.Length > 1) ? (_width / 2f) / (_array.Length - 1) : 0f;
        is_fly = true;
    }

    void Update()
    {
        if (!is_fly)
        {
            return;
        }
        transform.position += Vector3.left * speed * Time.deltaTime;
        while (drop_array != null && drop_index < drop_array.Length && transform.position.x <= next_drop_x)
        {
            EDropItemType _type = drop_array[drop_index];
            GameTool.DropItem(_type, transform.position, true, CSVDrop_item.GetDrop_item((int)_type), DropItemComponent.EMoveType.vertical);
            drop_index++;
            next_drop_x -= drop_step_x;
        }
        if (transform.position.x < Global.Camera_Left_Down.x - 1f)
        {
            is_fly = false;
            Singleton<ResourceManager>.Instance.DestroyObject(gameObject);
        }
    }
}
