using UnityEngine;

/// <summary>
/// Little script to simulate a magnetic "no gravity" effect
/// Calls an up force periodically
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class JumpyThing : MonoBehaviour {
	protected Rigidbody2D _rb;
	public float _timer;
	public float _time = 2f;
	public Vector2 _jmpVct = new Vector2( 0, 300);
	
	
	// Use this for initialization
	void Start () {
		_rb = GetComponent<Rigidbody2D>();
		_timer = _time;
	}
	
	// Update is called once per frame
	void Update () {
		_timer -= Time.deltaTime;
		if(_timer < 0){
			// Scaled by mass so every body gets the same velocity change regardless of weight.
			_rb.AddForce(_jmpVct*_rb.mass);
			_timer = _time;
		}
	}
}
