/*
 * Declares the item contract for primary and secondary use, plus the kinds of instant effect.
 */
namespace Inventory {
public interface IItem {
    void Use();
    void SecondaryUse();
}

public enum InstantType {
    Exp,
    Health
}
}
