/*
 * An interactable charge that polls every checkInterval seconds for a BigRoid within checkRadius.
 * The first hit starts a countdown, after which every BigRoid within explosionRadius is exploded
 * and the charge destroys itself. Interacting toggles whether it follows the player's socket, and
 * the polling runs whether or not it is held.
 */
using UnityEngine;
using UnityEngine.Events;

public class Explosive : MonoBehaviour, IInteractable
{
    public float explosionDelay = 3f; // Delay before explosion
    public float explosionRadius = 5f; // Radius within which large asteroids are destroyed
    public float checkRadius = 2f; // Radius to check for large asteroids nearby
    public float checkInterval = 1f; // Time between checks

    public UnityEvent OnBegin;
    public UnityEvent OnExplode;

    /// <summary>
    /// Set when the countdown starts; the polling loop also leaves by yield break at that moment,
    /// so the sequence is started once.
    /// </summary>
    private bool isExploding = false;

    private bool held;
    private Transform socket;

    void Start()
    {
        StartCoroutine(CheckForBigRoids());
    }

    void Update()
    {
        if (held)
        {
            // While held, position and rotation are copied from the socket every frame, overriding
            // any other movement of this transform.
            transform.position = socket.position;
            transform.rotation = socket.rotation;
        }
    }

    private System.Collections.IEnumerator CheckForBigRoids()
    {
        while (!isExploding)
        {
            // Check for nearby large asteroids
            Collider[] nearbyObjects = Physics.OverlapSphere(transform.position, checkRadius);
            foreach (Collider col in nearbyObjects)
            {
                if (col.GetComponent<BigRoid>() != null)
                {
                    StartCoroutine(ExplosionSequence());
                    // Stops at the first BigRoid found, so several overlapping asteroids still
                    // start only one sequence.
                    yield break;
                }
            }

            yield return new WaitForSeconds(checkInterval);
        }
    }

    private System.Collections.IEnumerator ExplosionSequence()
    {
        isExploding = true;

        OnBegin.Invoke();
        yield return new WaitForSeconds(explosionDelay);

        // Explosion event
        OnExplode.Invoke();

        // Destroy large asteroids within explosion radius
        Collider[] objectsToDestroy = Physics.OverlapSphere(transform.position, explosionRadius);
        // The blast area is scanned after the delay and is wider than the trigger area: with the
        // defaults, a BigRoid must come within 2 units to start the countdown, but any BigRoid
        // within 5 units after the 3 seconds explodes.
        foreach (Collider col in objectsToDestroy)
        {
            BigRoid largeAsteroid = col.GetComponent<BigRoid>();
            if (largeAsteroid != null)
            {
                largeAsteroid.Explode();
            }
        }

        // Destroy the explosive after the explosion
        Destroy(gameObject);
    }

    private void OnDrawGizmosSelected()
    {
        // Visualize the explosion radius
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, explosionRadius);

        // Visualize the check radius
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, checkRadius);
    }

    public bool Interact(Player player)
    {
        socket = player._socket;

        // The first interaction picks the charge up and the next drops it; the socket is
        // reassigned each time, so it follows whichever player interacted last.
        held = !held;

        return true;
    }

    public void DisplayDescription(InteractableDisplay display)
    {
        display.Display("Explosive", "Can be used to blow up larger asteroids.");
    }
}
