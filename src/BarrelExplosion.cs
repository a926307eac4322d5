/// <summary>
/// Burst shown where a barrel is opened; like Puff it goes back to its pool on its own.
/// </summary>
public class BarrelExplosion : Puff {}
