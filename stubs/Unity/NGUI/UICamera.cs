// Stand-in for NGUI's UICamera: holds which layers receive UI events. There is no touch or mouse input here.
using UnityEngine;

/// <summary>Sends input events to objects on the layers of eventReceiverMask.</summary>
public class UICamera : MonoBehaviour
{
    /// <summary>Layers whose objects receive events; every layer by default.</summary>
    public LayerMask eventReceiverMask = -1;
}
