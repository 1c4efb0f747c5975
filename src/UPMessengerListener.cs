/*
 * Pairs a component with the name of a method to call on its game object, and treats two pairs as
 * equal when both the component and the name match.
 */
using System;
using UnityEngine;

[Serializable]
public class UPMessengerListener
{
    public Component component;
    public string callback;
    public UPMessengerListener(Component newComponent, string newCallback)
    {
        component = newComponent;
        callback = newCallback;
    }

    public virtual bool isEqual(UPMessengerListener listenerToCompare)
    {
        return (((component == listenerToCompare.component) && (callback == listenerToCompare.callback)) ? 1 : 0) != 0;
    }
}
