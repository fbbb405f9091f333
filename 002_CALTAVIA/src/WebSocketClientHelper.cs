/*
 * Declares a Unity MonoBehaviour component that defines no members of its own.
 */
using UnityEngine;
using Newtonsoft.Json;

public class WebSocketClientHelper : MonoBehaviour
{
}
