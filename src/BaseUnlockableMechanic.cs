using UnityEngine;

/// <summary>
/// A mechanic that stays off until an upgrade unlocks it.
/// </summary>
public class BaseUnlockableMechanic : MonoBehaviour
{
    public virtual void Unlock()
    {
        enabled = true;
    }
}
