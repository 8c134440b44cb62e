using DockStation;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the subscribed axes each frame: their subscribers hear each change of value,
/// "onBegin" when an axis leaves 0 and "onEnd" when it comes back to 0.
/// </summary>
public class MInputManager : Module, IInputManager
{
    private Dictionary<string, List<KeyValuePair<object, Action<string, float>>>> axisSubscribers = new Dictionary<string, List<KeyValuePair<object, Action<string, float>>>>();
    private Dictionary<string, List<KeyValuePair<object, Action>>> eventSubscribers = new Dictionary<string, List<KeyValuePair<object, Action>>>();
    private Dictionary<string, float> axisValues = new Dictionary<string, float>();

    protected override void Awake()
    {
        base.Awake();
        RegisterInterfaces(new Type[] { typeof(IInputManager) });
    }

    #region IInputManager
    void IInputManager.SubscribeOnAxis(string axis, Action<string, float> onValueChanged, object owner)
    {
        Subscribers(axisSubscribers, axis).Add(new KeyValuePair<object, Action<string, float>>(owner, onValueChanged));
    }

    void IInputManager.SubscribeOnEvent(string axis, string eventName, Action onEvent, object owner)
    {
        Subscribers(eventSubscribers, axis + "/" + eventName).Add(new KeyValuePair<object, Action>(owner, onEvent));
    }

    void IInputManager.UnsubscribeFromAxis(string axis, object owner)
    {
        Subscribers(axisSubscribers, axis).RemoveAll(s => s.Key == owner);
    }

    void IInputManager.UnsubscribeFromEvent(string axis, string eventName, object owner)
    {
        Subscribers(eventSubscribers, axis + "/" + eventName).RemoveAll(s => s.Key == owner);
    }
    #endregion

    private List<KeyValuePair<object, T>> Subscribers<T>(Dictionary<string, List<KeyValuePair<object, T>>> dic, string key)
    {
        if (!dic.ContainsKey(key))
            dic[key] = new List<KeyValuePair<object, T>>();
        axisValues.TryAdd(key.Split('/')[0], 0f);
        return dic[key];
    }

    private void Update()
    {
        foreach (string axis in new List<string>(axisValues.Keys))
        {
            float value = Input.GetAxis(axis);
            float last = axisValues[axis];
            if (value == last)
                continue;
            axisValues[axis] = value;

            foreach (var subscriber in Subscribers(axisSubscribers, axis).ToArray())
                subscriber.Value(axis, value);

            string eventName = last == 0 ? "onBegin" : value == 0 ? "onEnd" : null;
            if (eventName != null)
                foreach (var subscriber in Subscribers(eventSubscribers, axis + "/" + eventName).ToArray())
                    subscriber.Value();
        }
    }
}
