/*
 * Which side of a ring a RingTrigger watches: Front opens the crossing, Back completes it.
 */
public enum TriggerType { Front, Back }
