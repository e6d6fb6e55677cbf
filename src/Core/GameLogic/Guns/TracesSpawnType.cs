namespace Core.GameLogic.Guns
{
    /// <summary>
    /// Chooses whether traces spawn every frame while firing or for every individual shot.
    /// </summary>
    [System.Serializable]
    public enum TracesSpawnType
    {
        OncePerFrame = 0,
        EachShot = 10
    }
}
