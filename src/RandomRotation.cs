using UnityEngine;

/// <summary>
/// Gives the object a random starting orientation once, when it spawns.
/// </summary>
public class RandomRotation : MonoBehaviour
{
    public float minRotation;
    public float maxRotation = 360f;

    void Start()
    {
        // Generate random rotation values
        float xRotation = Random.Range(minRotation, maxRotation);
        float yRotation = Random.Range(minRotation, maxRotation);
        float zRotation = Random.Range(minRotation, maxRotation);

        // Apply the random rotation to the asteroid
        transform.Rotate(xRotation, yRotation, zRotation);
    }
}
