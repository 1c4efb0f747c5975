/*
 * The class an offline level is built for; OfflineLevel scores the level by it.
 */
public enum LevelType { Saboteur, Traceur, Chasseur, Commando }
