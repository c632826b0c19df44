using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Set layer Metal for all objects of the environement you want to make metal
/// 
/// To make the Magnet attract and be attracted to those pieces of metal add the Magnet script to it.
/// </summary>

[RequireComponent(typeof(Rigidbody2D))]
public class TrollMagnet : MonoBehaviour {

	// Used to expose the possibility of choosing which parts of the magnet to apply forces
	public enum MagMode
	{
		disabled = (0),
		self = (1 << 0),
		other = (1 << 1),
		both = (self | other),
		
	}

	public float _strength;
	public float _range;
	public float _coneAngle;
	public MagMode _type;
	protected Rigidbody2D _rb;
	protected Vector2 _force;
	protected struct MagObj {
		public Rigidbody2D other;
		public Vector2 force;
	}
	protected List<MagObj> _other;

	protected static int _layer;


	void Awake()
	{
		// Assigned in Awake so the layer lookup runs after the engine is loaded rather than at
		// type initialisation.
		_layer = 1 << LayerMask.NameToLayer("Metal");
	}
	
	void Start() {
		_rb = GetComponent<Rigidbody2D>();
		_other	= new List<MagObj>();
	}

	
	void Update () {
		// update
		_force = Vector2.zero;
		_other.Clear();
		if(_type == MagMode.disabled) return;
		// A near-zero cast distance makes this an overlap test of the circle only.
		var hits = Physics2D.CircleCastAll(transform.position, _range, Vector2.up, 0.0001f, _layer);
		foreach (var hit in hits)
		{
			// The hit point is used, not the collider centre, so large metal bodies pull from
			// their nearest edge.
			var offset = new Vector2(hit.point.x, hit.point.y) - (Vector2)transform.position;
			var angle = Vector3.Angle(transform.up, offset);
			if(angle < _coneAngle){
				// Example: with _range 4 and a hit 2 away, scale is 2 and the force factor is 4.
				var scale = _range / offset.magnitude;
				var forceVect = offset.normalized * scale * scale ; // force grows with the inverse square of the distance, scaled by the range
				// set up self forces
				if((_type & MagMode.self) != 0)
				{
					_force += forceVect;
				}
				// set up other
				if((_type & MagMode.other) != 0)
				{
					var o = hit.collider.GetComponent<Rigidbody2D>();
					if(o != null){
						var newO = new MagObj();
						newO.other = o;
						// Equal and opposite force on the metal body.
						newO.force = - forceVect;
						_other.Add(newO);
					}
				}
				
			}			
		}
	}
	
	void FixedUpdate()
	{
		// apply this frame forces
		// add forces to self if we are aloud to
		if((_type & MagMode.self) != 0 && _force != Vector2.zero)
		{
			_rb.AddForce(_force * _strength);
		}
			
		if((_type & MagMode.other) != 0)
		{
			foreach (var o in _other){
				if( o.other != null )o.other.AddForce(o.force * _strength);
			}
		}
	}

	/// <summary>
	/// Shows the scan radius in the editor.
	/// </summary>
	void OnDrawGizmos() {
		Gizmos.color = new Color(0, 1, 0, 0.2f);
		Gizmos.DrawSphere(transform.position, _range);
	}
}
