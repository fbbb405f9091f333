/*
 * Exposes a lazily built ModifierCache and the events that tell listeners modifier data is stale;
 * _SignalModifiersChanged raises OnModifiersInvalidated only when something has subscribed.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;

#pragma warning disable 0168

public partial class GameApi : MonoBehaviour
{
    private void _SignalModifiersChanged()
    {
        if (OnModifiersInvalidated != null)
        {
            OnModifiersInvalidated();
        }
    }
    public ModifierCache Modifiers
    {
        get
        {
            if (_Modifiers == null)
            {
                _Modifiers = new ModifierCache(this);
            }

            return _Modifiers;
        }
    }

    public event ApiPropertyChangedHandler OnApiPropertyChanged;
    public event ModifiersInvalidatedHandler OnModifiersInvalidated;
}
