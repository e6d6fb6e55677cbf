namespace Core.GameLogic.Aspects.Movable.Helpers
{
    /// <summary>
    /// Ordered movement modes; the enum has no explicit values, so reordering members changes their
    /// stored numbers.
    /// </summary>
    public enum ModeOfMovement
    {
        // обычный режим перемещения
        Normal,
        // режим перемещения с фиксированным направлением
        Fixed,
        // режим перемешения с фиксированной скоростью
        FixedSpeed,
        // режим, когда персонаж не может двигаться
        StunMode,

    }
}
