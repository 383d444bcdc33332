using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A large asteroid that, when exploded, scatters a random number of scrap pieces whose size and
/// value are drawn per piece.
/// </summary>
public class BigRoid : MonoBehaviour
{
    public GameObject prefab; // Prefab to use for each valuable

    [SerializeField] private float _maxSize = 2f; // Largest size of the Valuables
    [SerializeField] private float _minSize = 0.5f; // Smallest size of the Valuables
    public int minSpawnAmount = 3;
    public int maxSpawnAmount = 10;
    public UnityEvent OnExplode;

    // Explosion force
    public float explosionForce = 10f;

    [SerializeField] private int _maxValue = 100; // Maximum possible value
    [SerializeField] private int _minValue = 10; // Minimum possible value

    public GameObject particle;

    public void Explode()
    {
        // Pick a random number of valuables to spawn
        int spawnAmount = Random.Range(minSpawnAmount, maxSpawnAmount + 1);

        for (int i = 0; i < spawnAmount; i++)
        {
            // Instantiate valuables
            GameObject valuable = Instantiate(prefab, transform.position, Quaternion.identity);

            Rigidbody rb = valuable.GetComponent<Rigidbody>();

            if (rb == null)
            {
                rb = valuable.AddComponent<Rigidbody>();
            }

            // Generate a random spread in all directions
            Vector3 randomDirection = Random.insideUnitSphere.normalized; // Random direction in 3D
            float randomMultiplier = Random.Range(0.5f, 1.5f); // Random force multiplier for variation
            float scaledForce = explosionForce * randomMultiplier;

            // Assign random size
            float randomSize = Mathf.Lerp(_maxSize, _minSize, randomMultiplier - 0.5f);

            // Adjust rigidbody physics
            rb.useGravity = false; // Disable gravity for floating scrap
            rb.linearDamping = 0.5f; // Slow down movement over time
            rb.AddForce(randomDirection * scaledForce, ForceMode.Impulse);
            rb.AddForce(Vector3.up, ForceMode.Impulse); // Add some upward motion


            // Determine value based on size
            int calculatedValue = Mathf.RoundToInt(Mathf.Lerp(_maxValue, _minValue, Mathf.InverseLerp(_minSize, _maxSize, randomSize))); // Smaller size = higher value

            // Initialize ItemData
            Item itemScript = valuable.GetComponent<Item>();
            if (itemScript != null)
            {
                ItemData itemData = new ItemData
                {
                    name = "Scrap", // Static name for currency-type items
                    isCurrency = true, // Mark as currency if applicable
                    value = calculatedValue,
                    weight = randomSize
                };

                itemScript.Initialize(itemData);
            }

            // Scale the obj
            valuable.transform.localScale = new Vector3(randomSize, randomSize, randomSize);
        }

        // Spawned at this position once per explosion, after all the pieces.
        Instantiate(particle, transform.position, Quaternion.identity);

        // Nothing here destroys the asteroid itself; any removal is left to the OnExplode
        // listeners.
        OnExplode.Invoke();
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
