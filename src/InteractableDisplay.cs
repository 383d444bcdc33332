/*
 * Two UI text fields for an interactable's name and description; Display overwrites both and Clear
 * empties both.
 */
using TMPro;
using UnityEngine;

public class InteractableDisplay : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _name;
    [SerializeField] private TextMeshProUGUI _description;

    public void Display(string name, string description)
    {
        _name.text = name;
        _description.text = description;
    }

    public void Clear()
    {
        _name.text = string.Empty;
        _description.text = string.Empty;
    }
}
