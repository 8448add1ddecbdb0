/// <summary>
/// Enumeration of skill identifiers; their order gives each member's underlying int, starting from
/// 0.
/// </summary>
public enum skillID { attackBoost, lessDamage, healthPotionExtra, faster, doubleseed, extraSilverCoin }
