/// <summary>
/// Something the player can aim at to read its description and interact with.
/// </summary>
public interface IInteractable
{
    bool Interact(Player player);

    void DisplayDescription(InteractableDisplay display);
}
