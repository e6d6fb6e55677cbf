// Helps to configure Character NavMeshAgents, as well as detecing how the character is able to travel.
public class WalkArea
{
    public static int AllCharArea()
    {
        // Sets bits 0 and 4–19 and leaves bits 1–3 clear. The result is 1048561 (0xFFFF1).
        var withoutterrain = 1; // Terrain
        withoutterrain |= 1 << 4; // Maps without Navigation Static
        withoutterrain |= 1 << 5; //Gun
        withoutterrain |= 1 << 6; //Character
        withoutterrain |= 1 << 7; //Tree
        withoutterrain |= 1 << 8; //Grass
        withoutterrain |= 1 << 9; //Water
        withoutterrain |= 1 << 10; //UI
        withoutterrain |= 1 << 11; //Effects
        withoutterrain |= 1 << 12; //Shadows
        withoutterrain |= 1 << 13; //CharacterTrigger
        withoutterrain |= 1 << 14; //CharacterEnterence
        withoutterrain |= 1 << 15; //Darkness
        withoutterrain |= 1 << 16; //Water
        withoutterrain |= 1 << 17; //Base
        withoutterrain |= 1 << 18;
        withoutterrain |= 1 << 19;
        
        return withoutterrain;
    }

    public static int CurrentArea(bool canFly, bool character = false)
    {
        if (canFly)
        {
            // Flying characters get only area bit 3, value 8. Everything else gets bit 0, value 1.
            return (1 << 3); // BlockedFly
        }

        var area = (1 << 0); // Walkable - Ground

        return area;
    }
}
