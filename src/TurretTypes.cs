/*
 * What a turret aims at: Ground turrets stand and turn, Air turrets fly between waypoints.
 */
public enum TurretTypes { Ground, Air }
