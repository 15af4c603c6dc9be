/*
 * Broadcasts an event to registered GameObjects through Unity's ExecuteEvents. Only targets with a
 * component implementing the given message interface receive it.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;

namespace Messenger
{
    public class SystemMessenger : MonoBehaviour
    {
        /// <summary>
        /// Static, so every sender and listener shares one list; adding an object twice makes it
        /// receive each message twice.
        /// </summary>
        private static IList<GameObject> Targets = new List<GameObject>();

        public static void AddListener(GameObject target)
        {
            Targets.Add(target);
        }

        public static void Send<T>(BaseEventData Data, ExecuteEvents.EventFunction<T> functor) where T : ISystemMessageTarget
        {
            foreach (var target in Targets)
                if (ExecuteEvents.CanHandleEvent<T>(target))
                    ExecuteEvents.Execute<T>(target, Data, functor);
        }
    }
}
