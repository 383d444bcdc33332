/*
 * Drains an oxygen level at _depletionRate per second and refills it through ReceiveOxygen. Each
 * frame it reports depletion, shades the renderer's materials by the remaining fraction and plays
 * one-time audio cues at low levels. Capacity and drain rate change through direct calls or
 * through player stat upgrade events.
 */
using UnityEngine;
using UnityEngine.Events;

public class OxygenTaker : MonoBehaviour
{
    [SerializeField] private float _maxOxygen = 100f;
    [SerializeField] private float _currentOxygen = 100f;
    [SerializeField] private float _depletionRate = 1f;

    [SerializeField] private Renderer renderer;

    bool _playLowOxygenWarning = true;
    bool _playBreathingSound = true;

    public UnityEvent OnOxygenDepleted;

    private void Start()
    {
        // Starts full whatever current value was serialized.
        _currentOxygen = _maxOxygen;
    }

    public float ReceiveOxygen(float amount)
    {
        // Returns the amount actually taken so the caller can keep the rest: with 90 of 100
        // stored, offering 25 adds 10 and returns 10.
        float spaceLeft = _maxOxygen - _currentOxygen;
        float oxygenAdded = Mathf.Min(amount, spaceLeft);
        _currentOxygen += oxygenAdded;
        _currentOxygen = Mathf.Clamp(_currentOxygen, 0f, _maxOxygen);
        return oxygenAdded;
    }

    public bool IsFull()
    {
        return _currentOxygen >= _maxOxygen;
    }

    public float GetDepletionRate()
    {
        return _depletionRate;
    }

    void Update()
    {
        _currentOxygen -= _depletionRate * Time.deltaTime;
        _currentOxygen = Mathf.Clamp(_currentOxygen, 0f, _maxOxygen);

        // Raised on every frame that ends with oxygen at zero, not just the first.
        if (_currentOxygen <= 0)
        {
            OnOxygenDepleted.Invoke();
        }

        float oxygenRatio = _currentOxygen / _maxOxygen;

        if (renderer != null)
        {
            // Maps the fraction into 0.5 to 1 for the shader: empty gives 0.5, half full 0.75,
            // full 1.
            float normalizedOxygenRatio = oxygenRatio * 0.5f + 0.5f;

            // Reading renderer.materials gives this renderer its own material instances, so
            // objects sharing the material are not shaded.
            foreach (Material mat in renderer.materials)
            {
                mat.SetFloat("_OxygenLevel", normalizedOxygenRatio);
            }
        }

        // Each cue plays at most once per component, since its flag is never set back: the warning
        // at 25% or less, the breathing sound at 1% or less.
        if (oxygenRatio <= 0.25 && _playLowOxygenWarning == true)
        {
            _playLowOxygenWarning = false;

            AudioManager.instance.PlayOneShot(FMODEvents.instance.lowOxygenVoiceSound, this.transform.position);
            Debug.Log("Hi");
        }
        if (oxygenRatio <= 0.01 && _playBreathingSound == true)
        {
            _playBreathingSound = false;

    
            AudioManager.instance.PlayOneShot(FMODEvents.instance.BreathingSound, this.transform.position);
            Debug.Log("Bye");


        }

    }




    public void ModifyDepletionRate(float change)
    {
        _depletionRate += change;
    }

    public void ModifyMaxOxygen(float change)
    {
        _maxOxygen += change;
    }

    public void SubscribeToPlayerUpgrades(Player player)
    {
        Player.OnPlayerStatUpgrade += Player_OnPlayerStatUpgrade;
    }

    private void OnDestroy()
    {
        Player.OnPlayerStatUpgrade -= Player_OnPlayerStatUpgrade;
    }

    private void Player_OnPlayerStatUpgrade(object sender, Player.PlayerStatUpgradeEventArgs e)
    {
        // Values are added, so a maxOxygen upgrade raises capacity without filling it; the level
        // stays put until refilled.
        if (e.StatName == "maxOxygen")
        {
            _maxOxygen += e.StatValue;
        }
        else if (e.StatName == "depletionRate")
        {
            _depletionRate += e.StatValue;
        }
    }
}
