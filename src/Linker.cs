/*
 * Once at start, finds every trigger and charge reactor and every trigger operation in the scene.
 * It creates a link line from each source to the component that uses it, and every line shares the
 * particle prefab, spawn interval and speed set here.
 */
using UnityEngine;

public class Linker : MonoBehaviour
{
    public GameObject ParticlePrefab;
    public float SpawnInterval = 3.0f / 10;
    public float Speed = 5.0f;

    public void Start()
    {
        LinkReactors<bool, ITrigger, Triggerable, TriggerLinkLine>();
        LinkReactors<float, ICharge, Chargeable, ChargeLinkLine>();
        LinkOperations();
    }

    private void LinkReactors<TValue, TProvider, TReactor, TLinkLine>()
        where TProvider : IProvide<TValue>
        where TReactor : Component, IReactOn<TValue, TProvider>
        where TLinkLine : Component, ILinkLine
    {
        TReactor[] reactors = FindObjectsOfType<TReactor>();
        foreach (var reactor in reactors)
        {
            // A reactor whose provider is unset or is not a Component gets no line.
            var provider = reactor.Provider as Component;
            if(provider != null)
            {
                Link<TLinkLine>(provider, reactor);
            }
        }
    }

    private void LinkOperations()
    {
        TriggerOperation[] operations = FindObjectsOfType<TriggerOperation>();
        foreach (var operation in operations)
        {
            foreach (var trigger in operation.UsedTriggers)
            {
                var triggerAsComponent = trigger as Component;
                if (triggerAsComponent != null)
                {
                    Link<TriggerLinkLine>(triggerAsComponent, operation);
                }
            }
        }
    }

    private void Link<TLinkLine>(Component from, Component to)
        where TLinkLine : Component, ILinkLine
    {
        // Each link is a new, unparented game object named after both ends and holding one link
        // line component.
        var linkLine = new GameObject();
        linkLine.name = "LinkLine " + from.name + "-" + to.name;
        var monoLinkLine = linkLine.AddComponent<TLinkLine>();
        // Both ends are set here, before the line's Start runs and reads them; setting From also
        // subscribes the line to the source's value changes.
        monoLinkLine.From = from.gameObject;
        monoLinkLine.To = to.gameObject;
        monoLinkLine.ParticlePrefab = ParticlePrefab;
        monoLinkLine.SpawnInterval = SpawnInterval;
        monoLinkLine.Speed = Speed;
    }
}
