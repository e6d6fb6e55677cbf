namespace Core.GameLogic.Guns
{
    /// <summary>
    /// Chooses whether traces spawn once when firing starts or for every individual shot.
    /// </summary>
    [System.Serializable]
    public enum TracesSpawnType
    {
        WhenFire = 0,
        EachShot = 10
    }
}
