/*
 * The weapon a StatusController starts with; WeaponController.EquipWeapon names the new weapon after it.
 */
public enum Weapons { P15, EXXPro, SABER, PULSE, GATLING }
