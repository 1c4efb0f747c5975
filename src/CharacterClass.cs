/*
 * The character class whose progress and scenes a LevelSelect screen shows.
 */
public enum CharacterClass { Saboteur, Traceur, Chasseur, Commando }
