/*
 * A Weapon's class, set on the weapon and read by nothing yet, so it has no values.
 */
public enum WeaponClass { }
