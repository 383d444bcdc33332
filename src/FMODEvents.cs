using FMODUnity;
using UnityEngine;

/// <summary>
/// The FMOD events that the scripts play, set in the Inspector.
/// </summary>
public class FMODEvents : MonoBehaviour
{
    public static FMODEvents instance { get; private set; }

    [Header("Oxygen")]
    public EventReference lowOxygenVoiceSound;
    public EventReference BreathingSound;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
