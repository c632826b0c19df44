using UnityEngine;

/// <summary>
/// Little script to simulate a magnetic "no gravity" effect
/// Calls a random force in a random direction periodically
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class RandomBall : MonoBehaviour {
	protected Rigidbody2D _rb;
	float _timer;
	public float _force = 200;
	
	void setTimer() {
		// The first push happens on the first frame, since the timer starts at zero.
		_timer = Random.Range(0.2f, 1.5f); 
	}
	
	
	// Use this for initialization
	void Start () {
		_rb = GetComponent<Rigidbody2D>();
	}
	
	
	// Update is called once per frame
	void Update () {	
		_timer -= Time.deltaTime;
		if(_timer < 0){
			setTimer();
			// Direction components each lie in -1..1, so the push length varies as well as its
			// direction.
			_rb.AddForce(new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * _force*_rb.mass);
		}
	}
}
