/*
 * Builds a chain of wire bodies from a prefab between two plugs on Awake, joining each link to the
 * one before it through its Joint. It then adds a stabilizer at each plug and gives both plugs a
 * reference back to this cable.
 */
using UnityEngine;

public class Cable : MonoBehaviour
{
    public Plug Plug1;
    public Plug Plug2;
    public GameObject WirePrefab;
    public GameObject StabiPrefab;
    public int Length;

    public void Awake()
    {
        BuildWires();

        Plug1.Cable = Plug2.Cable = this;
    }

    private void BuildWires()
    {
        GameObject wire = Instantiate(WirePrefab);
        wire.GetComponent<Joint>().connectedBody = Plug1.GetComponent<Rigidbody>();
        // The first wire keeps no joint of its own, so Plug1's joint is what links it to the
        // chain.
        Destroy(wire.GetComponent<Joint>());
        wire.transform.parent = gameObject.transform;
        wire.name = "Wire 0";
        wire.transform.localPosition = Vector3.down * 0.2f;

        LinkTo(Plug1.gameObject, wire);

        // Each further wire is placed 0.8 units below the last and joined to it, so a Length of 3
        // gives wires 0 to 2.
        for (int i = 1; i < Length; i++)
        {
            GameObject wire2 = Instantiate(WirePrefab);
            wire2.transform.parent = gameObject.transform;
            wire2.name = "Wire " + i;
            wire2.transform.position = wire.transform.position - Vector3.up * 0.8f;

            LinkTo(wire2, wire);

            wire = wire2;
        }

        // Plug2 is moved onto the last wire and joined to it.
        Plug2.transform.position = wire.transform.position;
        LinkTo(Plug2.gameObject, wire);
        Stabilize(Plug1, "Stabilizer1");
        Stabilize(Plug2, "Stabilizer2");

    }

    // Macht die Wire steifer an den Enden, sodass etwas höhere schwerkraft oder hohe kraft nicht den plug direkt runterreisst
    private void Stabilize(Plug plug, string name) {
        GameObject stabi = Instantiate(StabiPrefab, plug.transform.position, plug.transform.rotation);
        stabi.name = name;
        stabi.GetComponent<Joint>().connectedBody = plug.GetComponent<Rigidbody>();
        stabi.transform.parent = transform;
    }

    private void LinkTo(GameObject object1, GameObject object2)
    {
        Joint joint = object1.GetComponent<Joint>();
        joint.connectedBody = object2.GetComponent<Rigidbody>();
    }
}
