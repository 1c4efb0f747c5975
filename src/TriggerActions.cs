/*
 * What a TriggerScript does when passed: TriggerSelf runs only its own MyTrigger, TriggerObject only
 * sends "Triggered" to the linked objects, TriggerObjectSelf does both.
 */
public enum TriggerActions { TriggerSelf, TriggerObject, TriggerObjectSelf }
