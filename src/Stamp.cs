/*
 * Turns a text label into the physical kind of its parent body. Setting Label reads the first line
 * as a keyword. A recognised keyword removes the old setup through clear and builds a wall, box,
 * ball, bike, car, jump, UFO, zero-gravity box or random ball on the parent. The second line is
 * kept as mass text. On each physics step, setMass reads that text, reading it upside down when
 * the label is flipped, and writes it to the parent Rigidbody2D. The script sits on a child of the
 * body and needs transform.parent to be set.
 */
using UnityEngine;

public class Stamp : MonoBehaviour
{

	public GameObject WheelPrefab;
	[Multiline]
	public string TextLabel;
	public bool editableByUser;
	string mass;
	string label;
	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			// The label is stored upper-case. A value that is equal when case is ignored returns
			// early, so the body is not torn down and rebuilt.
			if (label != null && label.ToUpper() == value.ToUpper())
				return;
			label = value.ToUpper();
			updateLabel();
		}
	}

	public GameObject carAudio;
	public GameObject bikeAudio;
	public GameObject ufoAudio;

	/// <summary>
	/// Only a recognised first line rebuilds the body. Any other text keeps the current shape but
	/// still updates the shown text and the mass.
	/// </summary>
	void updateLabel()
	{
		string[] splitted = Label.Split('\n');
		if (splitted.Length > 0)
		{
			switch (splitted[0].ToUpper())
			{
				case "WALL":
					clear();
					makeWall();
					break;
				case "BOX":
					clear();
					makeBox();
					break;
				case "BALL":
					clear();
					makeBall();
					break;
				case "BIKE":
					clear();
					makeBike(1);
					break;
				case "CAR":
					clear();
					makeCar(1);
					break;
				case "RCAR":
					clear();
					makeCar(-1);
					break;
				case "JUMP":
					clear();
					makeJump();
					break;
				case "UFO":
					clear();
					makeBallon();
					break;
				case "0G":
					clear();
					makeSpaceBox();
					break;
				case "RAND":
					clear();
					makeRandomBall();
					break;
			}
		}
		// Without a second line, the earlier mass text stays.
		if (splitted.Length > 1)
		{
			mass = splitted[1];
		}

		GetComponent<TextMesh>().color = editableByUser ? Color.white : new Color(0.7f, 0.7f, 0.7f);
		GetComponent<TextMesh>().text = Label;
		// Font size scales inversely with the world scale so the text looks the same size; for
		// example, a lossyScale.x of 0.5 gives 25 * 2 = 50.
		GetComponent<TextMesh>().fontSize = 25 * Mathf.RoundToInt(1 / transform.lossyScale.x);
		GetComponent<TextMesh>().characterSize = .2f;

	}

	/// <summary>
	/// A Transform is not destroyed on its own; its whole GameObject is destroyed instead, which is
	/// how wheels and sound children found by name are removed.
	/// </summary>
	private void destroyIfNotNull(Object o)
	{
		if (o != null)
		{
			if (o is Transform)
				Destroy(((Transform)o).gameObject);
			else
				Destroy(o);
		}
	}

	/// <summary>
	/// Undoes everything the make methods add, so each rebuild starts from a plain body: colliders
	/// and behaviours, wheel and sound children, frozen constraints, high angular drag and special
	/// layers.
	/// </summary>
	void clear()
	{
		destroyIfNotNull(gameObject.GetComponentInParent<BoxCollider2D>());
		destroyIfNotNull(gameObject.GetComponentInParent<CircleCollider2D>());
		destroyIfNotNull(gameObject.GetComponentInParent<JumpyThing>());
		destroyIfNotNull(gameObject.GetComponentInParent<Ballon>());
		destroyIfNotNull(gameObject.GetComponentInParent<RandomBall>());
		destroyIfNotNull(transform.parent.FindChild("Wheel 1"));
		destroyIfNotNull(transform.parent.FindChild("Wheel 2"));
		destroyIfNotNull(transform.parent.FindChild("SoundObject"));

		GetComponentInParent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
		GetComponentInParent<Rigidbody2D>().angularDrag = 0.05f;

		gameObject.layer = LayerMask.NameToLayer("Default");
		transform.parent.gameObject.layer = gameObject.layer;
	}

	void makeWall()
	{
		makeBox();
		// FreezeAll stops the wall from moving or rotating.
		GetComponentInParent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
	}

	void makeBox()
	{
		transform.parent.gameObject.AddComponent<BoxCollider2D>();
	}

	void makeBall()
	{
		transform.parent.gameObject.AddComponent<CircleCollider2D>();
	}

	void makeBike(float speed)
	{
		makeBox();
		// High angular drag damps the body's rotation.
		GetComponentInParent<Rigidbody2D>().angularDrag = 500;

		GameObject[] wheel = new GameObject[2];
		Vector2[] anchors = new Vector2[2];
		wheel[0] = Instantiate(WheelPrefab);
		wheel[1] = Instantiate(WheelPrefab);
		wheel[0].name = "Wheel 1";
		wheel[1].name = "Wheel 2";
		// Wheels, label and body all move to one layer; clear sets the label and body back to
		// Default.
		wheel[0].layer = LayerMask.NameToLayer("Fahrrad");
		wheel[1].layer = wheel[0].layer;
		gameObject.layer = wheel[0].layer;
		transform.parent.gameObject.layer = wheel[0].layer;

		wheel[0].transform.position = transform.parent.position + new Vector3(0, 0, -1);
		wheel[1].transform.position = transform.parent.position + new Vector3(0, 0, -1);

		wheel[0].transform.localScale *= 2.5f;
		wheel[1].transform.localScale *= 2.5f;

		var boxCollider = GetComponentInParent<BoxCollider2D>();

		// With a collider size of (1, 1), the anchors start at (1, -1) and (-1, -1). Moving each
		// inward by 0.15 gives (0.85, -1) and (-0.85, -1). Halving gives (0.425, -0.5) and
		// (-0.425, -0.5), the bottom corners inset by 7.5% of the width.
		anchors[0] = boxCollider.size + Vector2.down * boxCollider.size.y * 2;
		anchors[1] = anchors[0] + Vector2.left * boxCollider.size.x * 2;
		anchors[0] += Vector2.left * boxCollider.size.x * .15f;
		anchors[1] += Vector2.right * boxCollider.size.x * .15f;
		anchors[0].Scale(new Vector2(.5f, .5f));
		anchors[1].Scale(new Vector2(.5f, .5f));

		for (int i = 0; i < 2; ++i)
		{
			GameObject current = wheel[i];
			current.transform.parent = transform.parent;

			var joint = current.GetComponent<HingeJoint2D>();
			// JointMotor2D is a struct, so the copy is changed and then assigned back; a speed of
			// -1 reverses the drive direction.
			var motor = joint.motor;
			motor.motorSpeed *= speed;
			joint.motor = motor;

			joint.connectedAnchor = anchors[i];
			joint.connectedBody = GetComponentInParent<Rigidbody2D>();
		}
		attachSoundObject(bikeAudio);
	}

	void makeCar(float speed)
	{
		makeBox();
		makeWheels(speed);
		attachSoundObject(carAudio);
		// Set after makeWheels, so the car body ends up on Metal while its wheels keep the
		// prefab's layer.
		transform.parent.gameObject.layer = LayerMask.NameToLayer("Metal");
	}

	void makeWheels(float speed)
	{
		transform.parent.rotation = Quaternion.identity;
		GetComponentInParent<Rigidbody2D>().angularDrag = 500;

		GameObject[] wheel = new GameObject[2];
		Vector2[] anchors = new Vector2[2];
		wheel[0] = Instantiate(WheelPrefab);
		wheel[1] = Instantiate(WheelPrefab);
		wheel[0].name = "Wheel 1";
		wheel[1].name = "Wheel 2";

		wheel[0].transform.position = transform.parent.position + new Vector3(0, 0, -1);
		wheel[1].transform.position = transform.parent.position + new Vector3(0, 0, -1);

		var boxCollider = GetComponentInParent<BoxCollider2D>();

		anchors[0] = boxCollider.size + Vector2.down * boxCollider.size.y * 2;
		anchors[1] = anchors[0] + Vector2.left * boxCollider.size.x * 2;
		// Same layout as the bike but inset by 0.3: a size of (1, 1) gives anchors of (0.35, -0.5)
		// and (-0.35, -0.5).
		anchors[0] += Vector2.left * boxCollider.size.x * .3f;
		anchors[1] += Vector2.right * boxCollider.size.x * .3f;
		anchors[0].Scale(new Vector2(.5f, .5f));
		anchors[1].Scale(new Vector2(.5f, .5f));

		for (int i = 0; i < 2; ++i)
		{
			GameObject current = wheel[i];
			current.transform.parent = transform.parent;

			var joint = current.GetComponent<HingeJoint2D>();
			var motor = joint.motor;
			motor.motorSpeed *= speed;
			joint.motor = motor;

			joint.connectedAnchor = anchors[i];
			joint.connectedBody = GetComponentInParent<Rigidbody2D>();
		}

		// Unlike the bike wheels, which keep their spawn position, the car wheels are moved onto
		// their anchors right away.
		wheel[0].transform.localPosition = anchors[0];
		wheel[1].transform.localPosition = anchors[1];
	}

	void makeJump()
	{
		makeBox();
		gameObject.transform.parent.gameObject.AddComponent<JumpyThing>();
	}

	void makeBallon()
	{
		makeBall();
		gameObject.transform.parent.gameObject.AddComponent<Ballon>();
		transform.parent.gameObject.layer = LayerMask.NameToLayer("Metal");
		attachSoundObject(ufoAudio);
	}

	void makeSpaceBox()
	{
		makeBox();
		// Ballon is added with its _gravityScale field set to 0.
		gameObject.transform.parent.gameObject.AddComponent<Ballon>()._gravityScale = 0f;
	}

	void makeRandomBall()
	{
		makeBall();
		gameObject.transform.parent.gameObject.AddComponent<RandomBall>();
	}

	void attachSoundObject(GameObject soundObject)
	{
		// Any earlier sound child is removed first so that only one exists; the fixed name lets
		// clear find it later.
		destroyIfNotNull(transform.parent.FindChild("SoundObject"));
		GameObject newObject = Instantiate(soundObject);
		newObject.name = "SoundObject";
		newObject.transform.position = transform.parent.position;
		newObject.transform.parent = transform.parent;
	}

	/// <summary>
	/// Reads the mass text as it appears at the label's current rotation.
	/// </summary>
	void setMass()
	{
		float angle;
		Vector3 axis;
		transform.rotation.ToAngleAxis(out angle, out axis);

		// A label that never had a second line has no mass text yet.
		string realMass = mass ?? string.Empty;

		// Between 90 and 270 degrees the label is upside down, so the digits are reversed and 6
		// and 9 are swapped through a placeholder: "16" becomes "61", then "91".
		if (angle < 270 && angle > 90)
		{
			var chars = new char[realMass.Length];

			for (var i = 0; i < realMass.Length; i++)
			{
				chars[i] = realMass[realMass.Length - 1 - i];
			}

			realMass = new string(chars);

			realMass = realMass.Replace('6', '-');
			realMass = realMass.Replace('9', '6');
			realMass = realMass.Replace('-', '9');
		}

		// A mass text that is empty or not a whole number leaves the body's mass as it is.
		int parsedMass;
		if (int.TryParse(realMass, out parsedMass))
			GetComponentInParent<Rigidbody2D>().mass = parsedMass;
	}

	/// <summary>
	/// Mass is applied again on every physics step, so turning the body over can change it.
	/// </summary>
	public void FixedUpdate()
	{
		setMass();
	}

	/// <summary>
	/// The TextLabel set in the inspector builds the body before the first Start runs.
	/// </summary>
	public void Awake()
	{
		Label = TextLabel;
	}
}
