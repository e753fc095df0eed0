// Stand-in for NGUI's UICamera: holds which layers receive UI events. It sends no events here: the console player taps a handler by name.
using UnityEngine;

/// <summary>Sends input events to objects on the layers of eventReceiverMask.</summary>
public class UICamera : MonoBehaviour
{
    /// <summary>Layers whose objects receive events; every layer by default.</summary>
    public LayerMask eventReceiverMask = -1;
}
