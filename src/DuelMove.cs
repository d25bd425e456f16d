/// <summary>
/// One duel move of the catalogue: its name, element, the dragon level that learns it and its base
/// damage.
/// </summary>
public class DuelMove
{
    public string Name;
    public string Element;
    public int Level;
    public float BaseDamage;

    public DuelMove(string name, string element, int level, float baseDamage)
    {
        Name = name;
        Element = element;
        Level = level;
        BaseDamage = baseDamage;
    }
}
