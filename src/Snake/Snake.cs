/*
 * Forwards each trigger this object enters to the environment message targets, passing the
 * transform of the collider it touched.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Messenger;
using SnakeMessages;

namespace Snake
{
    public class Snake : MonoBehaviour
    {
      
        private void OnTriggerEnter(Collider trigger)
        {
            SystemMessenger.Send<ISnake_Environment_MessageTarget>(new BaseEventData(EventSystem.current), 
                (x, y) => {
                    x.SnakeTrigger(trigger.transform);
                });
        }
    }
}
