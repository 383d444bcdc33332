/*
 * Drives a free-flying first-person player: input callbacks set a movement vector and view angles,
 * FixedUpdate moves the rigidbody relative to the camera, and each frame a ray from the screen
 * centre picks the interactable that is displayed and used by OnInteract. Stats sit in a
 * dictionary loaded from YAML and topped up from serialized backups; Start broadcasts every stat
 * through the static upgrade event, and AddUpgrade adds modifiers, broadcasts each delta and
 * unlocks named mechanics. The oxygen and inventory components subscribe in Awake, and running out
 * of oxygen ends the game as a loss.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
public class Player : MonoBehaviour
{
    public PlayerData _data;

    public Inventory Inventory
    {
        get {
            return _inventory;
        }
    }

    /// <summary>
    /// Name and value pairs used only for stats missing from the loaded data, so a value from the
    /// file wins over a backup.
    /// </summary>
    [SerializeField] private List<PlayerStat> _backupStats = new List<PlayerStat>();

    [Header("Components")]
    [SerializeField] private Inventory _inventory;
    [SerializeField] private GameObject _interactionVisual;
    [SerializeField] private OxygenTaker _oxygenTaker;
    [SerializeField] private InteractableDisplay _interactionDisplay;

    [Header("Settings")]
    private Vector3 _movement;
    [Header("Game Objects")]
    private IInteractable _currentInteractable;

    private Rigidbody _rigidbody;

    private float _yaw = 0f;
    private float _pitch = 0f;

    /// <summary>
    /// Static, so subscribers hear upgrades from every Player instance; listeners treat StatValue
    /// as an amount to add.
    /// </summary>
    public static event EventHandler<PlayerStatUpgradeEventArgs> OnPlayerStatUpgrade;

    [Header("Unlocks")]
    [SerializeField] List<UnlockableMechanic> _unlockableMechanics = new List<UnlockableMechanic>();
    /// <summary>
    /// Filled in Start from the serialized list; Dictionary.Add throws if two entries there share a
    /// name.
    /// </summary>
    Dictionary<string, BaseUnlockableMechanic> _unlockableMechanicsDictionary = new Dictionary<string, BaseUnlockableMechanic>();
    bool _canMove = true;

    /// <summary>
    /// Public transform that a held Explosive copies every frame.
    /// </summary>
    public Transform _socket;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
        Cursor.lockState = CursorLockMode.Locked;

        // Done in Awake so the oxygen and inventory handlers are attached before Start broadcasts
        // the stats.
        _oxygenTaker.SubscribeToPlayerUpgrades(this);
        _inventory.SubscribeToPlayerUpgrades(this);
        _oxygenTaker.OnOxygenDepleted.AddListener(() =>
        {
            // Oxygen depletion ends the game as a loss through the GameManager singleton.
            GameManager.Instance.EndGame(false);
        });
    }

    private void Start()
    {
        _data = YamlManager.Instance.LoadPlayerData();

        if (_data.upgrades == null)
        {
            _data.upgrades = new List<UpgradeData>();
        }

        // Stats such as lookSensitivity, interactionRange and moveSpeed are later read by indexer,
        // which throws for a missing key, so the backups fill any gaps left by the file.
        foreach (var stat in _backupStats)
        {
            if (!_data.stats.ContainsKey(stat.name))
            {
                _data.stats.Add(stat.name, stat.value);
            }
        }

        // Hide the visual on start
        if (_interactionVisual != null)
        {
            _interactionVisual.SetActive(false);
        }

        // Init mechanics
        foreach (var unlockableMechanic in _unlockableMechanics)
        {
            _unlockableMechanicsDictionary.Add(unlockableMechanic.name, unlockableMechanic.mechanic);
        }

        // Each stored stat is broadcast at its full value and listeners add it, so inventorySlots
        // 5 adds 5 to the inventory's serialized slot count.
        foreach (var stat in _data.stats)
        {
            OnPlayerStatUpgrade?.Invoke(this, new PlayerStatUpgradeEventArgs(stat.Key, stat.Value));
        }
    }

    private void Update()
    {
        // Scan for interactables
        ScanForInteractables();
    }

    public void ToggleCanMove(bool canMove)
    {
        _canMove = canMove;
    }

    public void OnMove(InputAction.CallbackContext context)
    {
        Vector2 input = context.ReadValue<Vector2>();
        _movement.x = input.x;
        _movement.z = input.y;
    }

    public void OnUp(InputAction.CallbackContext context)
    {
        // Up and down share the y axis: pressing either sets it to 1 or -1 and releasing either
        // clears it, so releasing Up while Down is held stops vertical motion.
        if (context.started)
        {
            _movement.y = 1;
        }
        else if (context.canceled)
        {
            _movement.y = 0;
        }
    }

    public void OnDown(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            _movement.y = -1;
        }
        else if (context.canceled)
        {
            _movement.y = 0;
        }
    }

    public void OnLook(InputAction.CallbackContext context)
    {
        if (context.performed && _canMove)
        {
            Vector2 input = context.ReadValue<Vector2>();
            // Each performed delta is scaled by lookSensitivity; pitch is subtracted so upward
            // input looks up, and clamped to 89 degrees either way so the view never flips over
            // the vertical.
            _yaw += input.x * _data.stats["lookSensitivity"];
            _pitch -= input.y * _data.stats["lookSensitivity"];
            _pitch = Mathf.Clamp(_pitch, -89f, 89f);

            // Apply yaw and pitch to the camera
            transform.rotation = Quaternion.Euler(_pitch, _yaw, 0f);
        }
    }

    public void OnInteract(InputAction.CallbackContext context)
    {
        // Only the press phase triggers, and the Interact result is ignored.
        if (context.started && _currentInteractable != null)
        {
            _currentInteractable.Interact(this);
        }
    }

    private void ScanForInteractables()
    {
        RaycastHit hit;
        // Range comes from the interactionRange stat; only the first collider hit is checked, so
        // an interactable behind any other collider is not picked.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(new Vector2(Screen.width / 2, Screen.height / 2)), out hit, _data.stats["interactionRange"]))
        {
            // GetComponent looks only on the hit collider's own GameObject, not its parents.
            IInteractable interactable = hit.collider.GetComponent<IInteractable>();

            if (interactable != null)
            {
                _currentInteractable = interactable;
                _currentInteractable.DisplayDescription(_interactionDisplay);

                if (_interactionVisual != null)
                {
                    _interactionVisual.SetActive(true);
                }

                return;
            }
        }

        // With nothing targeted, the display falls back to slot usage and the scrap held as list
        // items, for example 3 of 10 slots.
        _currentInteractable = null;
        _interactionDisplay.Display($"Inventory: {_inventory.FilledSlots}/{_inventory.TotalSlots}", 
            $"Scrap in inventory: {_inventory.GetTotalValueOfItems("Scrap")}");

        if (_interactionVisual != null)
        {
            _interactionVisual.SetActive(false);
        }
    }

    // Get input
    // Create movement vector
    // Move player
    private void FixedUpdate()
    {
        if (_canMove)
        {
            // Compute movement direction
            Vector3 forward = Camera.main.transform.forward;  // Forward direction aligned with W/S
            Vector3 right = Camera.main.transform.right;  // Right direction aligned with A/D
            Vector3 up = Camera.main.transform.up;

            // Normalize directions
            forward = forward.normalized;
            right = right.normalized;
            up = up.normalized;

            // Apply movement input to directions
            Vector3 forwardMovement = forward * _movement.z; // W and S keys
            Vector3 rightMovement = right * _movement.x;     // A and D keys
            // Vertical input uses world up rather than camera up, so Space and Shift rise and sink
            // straight while forward follows the view's pitch; with moveSpeed 5 and a 0.02 fixed
            // step, full forward input moves 0.1 units per step.
            Vector3 upMovement = Vector3.up * _movement.y;   // Space and Shift keys

            // Combine movement vectors
            Vector3 adjustedMovement = forwardMovement + rightMovement + upMovement;

            // Move player
            _rigidbody.MovePosition(_rigidbody.position + (adjustedMovement * _data.stats["moveSpeed"] * Time.fixedDeltaTime + additionalVelocity * Time.fixedDeltaTime));
        }
        else
        {
            // With movement disabled only additionalVelocity moves the player.
            _rigidbody.MovePosition(_rigidbody.position + additionalVelocity * Time.fixedDeltaTime);
        }
    }

    /// <summary>
    /// Set through SetAdditionalVelocity and applied each physics step in units per second, whether
    /// or not input movement is allowed.
    /// </summary>
    public Vector3 additionalVelocity = Vector3.zero;

    public void SetAdditionalVelocity(Vector3 velocity)
    {
        additionalVelocity = velocity;
    }

    /// <summary>
    /// Same effect as ToggleCanMove.
    /// </summary>
    public void ToggleMovement(bool enabled)
    {
        _canMove = enabled;
    }

    [System.Serializable]
    private struct UnlockableMechanic
    {
        public string name;
        public BaseUnlockableMechanic mechanic;
    }
    public void AddUpgrade(UpgradeData upgrade)
    {
        // The upgrade is recorded before its effects are applied.
        _data.upgrades.Add(upgrade);

        // Handle stat modifiers
        if (upgrade.statModifiers != null)
        {
            foreach (var modifier in upgrade.statModifiers)
            {
                // A modifier for a stat not yet present creates it with the modifier as value; the
                // event always carries only the modifier, so moveSpeed 5 with +1 stores 6 and
                // broadcasts 1.
                if (_data.stats.ContainsKey(modifier.Key))
                {
                    _data.stats[modifier.Key] += modifier.Value;
                }
                else
                {
                    _data.stats[modifier.Key] = modifier.Value;
                }

                OnPlayerStatUpgrade?.Invoke(this, new PlayerStatUpgradeEventArgs(modifier.Key, modifier.Value));
            }
        }

        // Handle mechanic unlocks
        if (upgrade.mechanicUnlocks != null)
        {
            foreach (var mechanicName in upgrade.mechanicUnlocks)
            {
                // Names with no matching mechanic are skipped without a warning.
                if (_unlockableMechanicsDictionary.TryGetValue(mechanicName, out var mechanic))
                {
                    mechanic.Unlock();
                }
            }
        }
    }

    public class PlayerStatUpgradeEventArgs : EventArgs
    {
        public string StatName { get; }
        public float StatValue { get; }

        public PlayerStatUpgradeEventArgs(string statName, float statValue)
        {
            StatName = statName;
            StatValue = statValue;
        }
    }
}
