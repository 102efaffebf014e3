/// <summary>
/// What the local player is doing; Character holds it and every manager checks it before acting.
/// </summary>
public enum State
{
    idle,
    pick,
    pickPlate,
    putDrop,
    axe,
    destroy,
    build,
    inCar
}
