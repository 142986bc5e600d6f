using UnityEngine;

public class BladeProjectile : MonoBehaviour {
	
	public float length = 2.6f;
	
	Vector3 start_position;
	
	// Use this for initialization
	void Start () {
		// Starts flat on Y so the blade grows out from its spawn point.
		this.transform.localScale = new Vector3(1f, 0.1f, 1f);
		start_position = this.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		float dist = Vector3.Distance( this.transform.position, start_position );
		// Scale follows the distance travelled and is capped at full length. For example, at 1.3
		// units out of 2.6 the Y scale is 0.5.
		float t = dist / length;
		if( t > 1f ) t = 1f;
		this.transform.localScale = new Vector3(1f, t, 1f);
	}
}
