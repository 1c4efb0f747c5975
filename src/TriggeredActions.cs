/*
 * What a TriggerAction does when it is triggered.
 */
public enum TriggeredActions { Move, SetActive, Timer, NextLevel, Combo }
