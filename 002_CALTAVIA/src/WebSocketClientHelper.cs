using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using Spine;
using SimpleJSON;
using Newtonsoft.Json;

/// <summary>
/// Declares no members, so adding it to a GameObject adds no behaviour.
/// </summary>
public class WebSocketClientHelper : MonoBehaviour
{
}
