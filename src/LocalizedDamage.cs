/*
 * Which part of the body a DamageController collider covers; DamageController scales the damage by it.
 */
public enum LocalizedDamage { Head, Torso, Legs }
