// Stand-in for UnityEngine.Events: the UnityAction callback delegate.

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
