using UnityEngine.EventSystems;

namespace Messenger
{
    /// <summary>
    /// Base of every message interface that SystemMessenger.Send delivers; ExecuteEvents reaches
    /// only event system handlers.
    /// </summary>
    public interface ISystemMessageTarget : IEventSystemHandler
    {
    }
}
