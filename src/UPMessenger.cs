/*
 * A global message bus keyed by message string. AddListener stores a component and method name in
 * a static Hashtable of ArrayLists, RemoveListener deletes entries that match, and Broadcast calls
 * SendMessage with each stored method name on the listener's game object, with or without one
 * parameter. Matching uses UPMessengerListener.isEqual, so the same pair can be added more than
 * once and all copies are removed together.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class UPMessenger
{
    /// <summary>
    /// Creates the table before any static member is used.
    /// </summary>
    static UPMessenger()
    {
        messages = new Hashtable();
    }

    public static Hashtable messages;
    public static void AddListener(string message, Component component, string callback)
    {
        // A Hashtable returns null for a missing key, so the first listener for a message creates
        // its list.
        if (RuntimeServices.EqualityOperator(messages[message], null))
        {
            messages[message] = new ArrayList();
        }

        UPMessengerListener messageListener = new UPMessengerListener(component, callback);
        // Duplicates are not checked; a pair added twice receives two SendMessage calls per
        // broadcast.
        UnityRuntimeServices.Invoke(messages[message], "Add", new object[] { messageListener },
                                    typeof(MonoBehaviour));
    }

    public static void RemoveListener(string message, Component component, string callback)
    {
        // A temporary listener, used only to compare against the stored ones.
        UPMessengerListener messageListener = new UPMessengerListener(component, callback);
        if (RuntimeServices.EqualityOperator(messages[message], null))
        {
            Debug.Log("Messenger does not contain any Listeners for this message");
        }
        else
        {
            object messageList = messages[message];
            bool success = false;
            for (
                int i = 0;
                RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", i, UnityRuntimeServices.GetProperty(messageList, "Count")));
                i = i + 1)
            {
                if (
                    RuntimeServices.ToBool(
                        RuntimeServices.Invoke(RuntimeServices.GetSlice(messageList, "", new object[] { i }), "isEqual",
                                               new object[] { messageListener })))
                {
                    UnityRuntimeServices.Invoke(messages[message], "Remove",
                                                new object[] { RuntimeServices.GetSlice(messageList, "", new object[] { i }) },
                                                typeof(MonoBehaviour));
                    success = true;
                    // After a removal the next item shifts down to index i, so i steps back to
                    // test it. For [A, A, B] with A removed: index 0 is removed, leaving [A, B];
                    // index 0 is removed again, leaving [B]; B does not match.
                    i = i - 1;
                }
            }

            if (!success)
            {
                Debug.Log("Message does not contain a matching Listener");
            }
            else if (
                RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThanOrEqual",
                                                                            UnityRuntimeServices.GetProperty(messages[message], "Count"), 0)))
            {
                // An empty list is removed with its key, so a later Broadcast reports that there
                // are no listeners.
                messages.Remove(message);
            }
        }
    }

    public static void Broadcast(string message)
    {
        Broadcast(message, null);
    }

    public static void Broadcast(string message, object parameter)
    {
        if (!RuntimeServices.EqualityOperator(messages[message], null))
        {
            // Loops over a copy, so listeners added or removed during a callback do not change
            // this pass.
            object messageList = UnityRuntimeServices.Invoke(messages[message], "Clone", new object[0], typeof(MonoBehaviour));
            for (
                int i = 0;
                RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", i, UnityRuntimeServices.GetProperty(messageList, "Count")));
                i = i + 1)
            {
                object messageListener = RuntimeServices.GetSlice(messageList, "", new object[] { i });
                if (!RuntimeServices.EqualityOperator(messageListener, null))
                {
                    // With no parameter, only the method name is sent; a null parameter therefore
                    // cannot reach the receiver. SendMessage runs with its default options.
                    if (RuntimeServices.EqualityOperator(parameter, null))
                    {
                        UnityRuntimeServices.Invoke(
                            UnityRuntimeServices.GetProperty(
                                UnityRuntimeServices.GetProperty(messageListener, "component"), "gameObject"),
                            "SendMessage", new object[] { UnityRuntimeServices.GetProperty(messageListener, "callback") },
                            typeof(MonoBehaviour));
                    }
                    else
                    {
                        UnityRuntimeServices.Invoke(
                            UnityRuntimeServices.GetProperty(
                                UnityRuntimeServices.GetProperty(messageListener, "component"), "gameObject"),
                            "SendMessage",
                            new object[]
                                {UnityRuntimeServices.GetProperty(messageListener, "callback"), parameter},
                            typeof(MonoBehaviour));
                    }
                }
                else
                {
                    // Drops the null entry from the copy and steps back so the next entry is not
                    // skipped; the stored list is unchanged.
                    UnityRuntimeServices.Invoke(messageList, "RemoveAt", new object[] { i }, typeof(MonoBehaviour));
                    i = i - 1;
                }
            }
        }
        else
        {
            Debug.Log(RuntimeServices.op_Addition("Messenger does not contain any Listeners for this message:", message));
        }
    }
}
