/// <summary>
/// Enumerations for a player's class, as set on PlayerManager, and for the player's states.
/// </summary>
public enum PlayerClass { Fighter, Archer, Tank }

public enum PlayerState { Normal, InAction, Stund, Immune }
