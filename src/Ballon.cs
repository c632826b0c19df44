using UnityEngine;


/// <summary>
/// A simple piece of code to simulate balloons
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class Ballon : MonoBehaviour {
	protected Rigidbody2D _rb;
	public float _origGrav;
	public float _gravityScale = -0.2f;
	
	bool _firstUpdate = true;
	
	// Use this for initialization
	void Start () {
		_rb = GetComponent<Rigidbody2D>();
	}
	
	// Update is called once per frame
	void Update () {
		// make the rotation stay level for balloons
		if(_gravityScale < 0){
			var rot = _rb.rotation;
			// Brings a negative angle into the positive range before the modulo, because % keeps
			// the sign.
			for (; rot < 0; rot += 360) ;
			rot = rot%360;
			// Under 180 degrees turns back down, otherwise turns up toward 360, at 90 degrees per
			// second, snapping to 0 on arrival.
			if(rot != 0 && rot < 180){
				rot -= 90 * Time.deltaTime;
				if(rot <= 0) rot = 0;
				
			}else if(rot != 0){
				rot += 90 * Time.deltaTime;
				if(rot >= 360) rot = 0;
				
			}
			_rb.MoveRotation(rot);
		}
		// set this up in the first frame so everything is loaded
		if(_firstUpdate){
			// The body's own gravity is recorded here, so OnDestroy restores it.
			_firstUpdate = false;
			_origGrav = _rb.gravityScale;
			_rb.gravityScale = _gravityScale;
		}
	}
	/// <summary>
	/// Restore the original gravity as we are about to be destroyed
	/// </summary>
	void OnDestroy()
	{
		if (_rb != null)
		{
			_rb.gravityScale = _origGrav;
		} 
	
	}
}
