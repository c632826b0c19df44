/*
 * Draws a stream of particles that travel at Speed from the From object to the To object, each
 * tinted by the value of the provider found on From. Start fills the whole line at once; each
 * Update then moves the particles, removes those that reach the end and spawns new ones every
 * SpawnInterval. If either end moves, the existing particles are laid out again along the new
 * direction and any gaps are filled. The From setter subscribes the line to the provider's
 * ValueChanged, so all particles are recoloured when the value changes.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class LinkLine<TProvider, TValue> : MonoBehaviour, ILinkLine where TProvider : class, IProvide<TValue>
{
    #region ILinkLine
    public GameObject ParticlePrefab
    {
        get;
        set;
    }

    private GameObject from;
    public GameObject From
    {
        get { return from; }
        set
        {
            // Unsubscribes from the old source's provider before switching, so the line never
            // listens to two sources at once.
            if(from != null)
            {
                var provider = Provider;
                if(provider != null)
                {
                    provider.Property.ValueChanged -= Property_ValueChanged;
                }
            }
            from = value;
            if(from != null)
            {
                var provider = Provider;
                if(provider != null)
                {
                    provider.Property.ValueChanged += Property_ValueChanged;
                }
            }
        }
    }
    public GameObject To
    {
        get;
        set;
    }
    public float SpawnInterval
    {
        get;
        set;
    }
    public float Speed
    {
        get;
        set;
    }
    #endregion

    private float nextSpawnTime;
    private float spaceBetweenSparks;
    private Vector3 oldStartPos;
    private Vector3 oldEndPos;
    private Vector3 offset;
    private Vector3 direction;
    private List<GameObject> particles = new List<GameObject>();

    /// <summary>
    /// Looked up again on each access and needs From to be set.
    /// </summary>
    private TProvider Provider
    {
        get
        {
            return From.GetComponent(typeof(TProvider)) as TProvider;
        }
    }

    public void Start()
    {
        InitDirection();
        Prewarm();
    }

    public void OnDestroy()
    {
        // Lets go of the source's provider, so a line destroyed before its source hears no more
        // changes.
        From = null;
    }

    private void InitDirection()
    {
        offset = To.transform.position - From.transform.position;
        direction = offset.normalized;
        oldStartPos = From.transform.position;
        oldEndPos = To.transform.position;
        // Spacing is the distance one particle travels in an interval; Speed 5 and SpawnInterval
        // 0.3 give 1.5 units.
        spaceBetweenSparks = Speed * SpawnInterval;
    }

    private void UpdateDirection()
    {
        if(From.transform.position != oldStartPos || To.transform.position != oldEndPos)
        {
            var newOffset = To.transform.position - From.transform.position;
            var newDirection = newOffset.normalized;

            var startPosDelta = From.transform.position - oldStartPos;
            var endPosDelta = To.transform.position - oldEndPos;
            
            var maxForwardOffset = 0.0f;
            foreach(var particle in particles)
            {
                // Each particle keeps its distance from the old start and is placed that far from
                // the new start along the new direction.
                var forwardOffset = (particle.transform.position - oldStartPos).magnitude;
                maxForwardOffset = Mathf.Max(maxForwardOffset, forwardOffset);

                particle.transform.position = From.transform.position + forwardOffset * newDirection;
            }

            // Fills the line ahead of the furthest particle when it has grown.
            while (newOffset.magnitude > maxForwardOffset + spaceBetweenSparks)
            {
                // With the furthest particle at 3, a spacing of 1.5 and a line now 6.5 long,
                // particles are added at 4.5 and 6.
                maxForwardOffset += spaceBetweenSparks;
                CreateParticle(newDirection, maxForwardOffset);
            }

            oldStartPos = From.transform.position;
            oldEndPos = To.transform.position;
            offset = newOffset;
            direction = newDirection;
        }
    }

    private void Prewarm()
    {
        int numberOfParticles = Mathf.FloorToInt(offset.magnitude / spaceBetweenSparks);
        for (int i = 0; i < numberOfParticles; i++)
        {
            CreateParticle(direction, i * spaceBetweenSparks);
        }
        // The prewarmed particles reach from the start to the end, so the next one is due one
        // interval later.
        nextSpawnTime = Time.time + SpawnInterval;
    }

    private void CreateParticle(Vector3 direction, float offsetLength)
    {
        var particle = Instantiate(ParticlePrefab, From.transform.position + direction * offsetLength, Quaternion.identity);
        // Parented to the line object, so destroying the line also destroys its particles.
        particle.transform.parent = gameObject.transform;
        AdjustParticle(particle, Provider.Property.Value);
        particles.Add(particle);
    }

    protected abstract void AdjustParticle(GameObject particle, TValue value);

    /// <summary>
    /// Recolours every live particle with the new value.
    /// </summary>
    private void Property_ValueChanged(object sender, ValueChangeEventArgs<TValue> e)
    {
        foreach(var particle in particles)
        {
            AdjustParticle(particle, e.NewValue);
        }
    }

    public void Update()
    {
        // Nothing moves or spawns while From has no provider of the expected type.
        if(Provider != null)
        {
            UpdateDirection();

            // adjust particles
            var offsetStep = direction * Time.deltaTime * Speed;

            // Walks backwards so that RemoveAt does not skip the next particle.
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                var particle = particles[i];

                var newPos = particle.transform.position + offsetStep;
                // Removes a particle once its next step would reach or pass the line's end,
                // comparing squared lengths.
                if ((newPos - From.transform.position).sqrMagnitude >= offset.sqrMagnitude)
                {
                    Destroy(particle);
                    particles.RemoveAt(i);
                }
                else
                {
                    particle.transform.position = newPos;
                }
            }

            // add particles
            while (Time.time > nextSpawnTime)
            {
                // Catches up on every interval missed since the last frame and places each new
                // particle as far as it would have travelled since it was due; 0.1 s late at Speed
                // 5 puts it 0.5 units out.
                CreateParticle(direction, (Time.time - nextSpawnTime) * Speed);
                nextSpawnTime += SpawnInterval;
            }
        }
    }
}
