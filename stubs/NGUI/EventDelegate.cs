// Stand-in for NGUI's EventDelegate: a callback list entry, either a C# delegate or a
// (MonoBehaviour target, method name) pair with parameters, called by reflection as NGUI does.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
        public string field;
        public object value;

        public object Value
        {
            get
            {
                if (value != null || obj == null) return value;
                if (string.IsNullOrEmpty(this.field)) return obj;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                var f = obj.GetType().GetField(this.field, flags);
                if (f != null) return f.GetValue(obj);
                var p = obj.GetType().GetProperty(this.field, flags);
                return p != null ? p.GetValue(obj, null) : null;
            }
        }
    }

    public bool oneShot;
    public Parameter[] parameters = new Parameter[0];

    private Callback mCallback;
    [SerializeField] private MonoBehaviour mTarget;
    [SerializeField] private string mMethodName;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    public MonoBehaviour target { get { return mTarget; } }
    public string methodName { get { return mMethodName; } }

    public void Set(MonoBehaviour target, string methodName)
    {
        mCallback = null;
        mTarget = target;
        mMethodName = methodName;
        var method = target == null ? null : FindMethod(target.GetType(), methodName, -1);
        parameters = new Parameter[method == null ? 0 : method.GetParameters().Length];
        for (int i = 0; i < parameters.Length; i++) parameters[i] = new Parameter();
    }

    private static MethodInfo FindMethod(Type type, string name, int count)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (; type != null; type = type.BaseType)
            foreach (var method in type.GetMethods(flags))
                if (method.Name == name && (count < 0 || method.GetParameters().Length == count)) return method;
        return null;
    }

    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        var method = FindMethod(mTarget.GetType(), mMethodName, parameters.Length);
        if (method != null)
        {
            var args = new object[parameters.Length];
            for (int i = 0; i < args.Length; i++) args[i] = parameters[i].Value;
            try
            {
                method.Invoke(mTarget, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }
        Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
        return false;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            var del = list[i];
            if (del == null)
            {
                // A null entry is removed from the list here, whereas NGUI skips over it and
                // leaves it in place.
                list.RemoveAt(i);
                continue;
            }
            try
            {
                del.Execute();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (i >= list.Count) break;
            if (list[i] != del) continue;
            if (del.oneShot) list.RemoveAt(i);
            else ++i;
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        foreach (var existing in list)
            if (existing != null && existing.mCallback != null && existing.mCallback.Equals(callback)) return existing;
        var del = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(del);
        return del;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        int index = list.FindIndex(d => d != null && d.mCallback != null && d.mCallback.Equals(callback));
        if (index < 0) return false;
        list.RemoveAt(index);
        return true;
    }
}
